/*
 * Three rarity levels in declared order: Common, Rare and Epic.
 */
namespace Assets.game.model.item
{
    public enum ItemRarity
    {
        Common,
        Rare,
        Epic,
    }
}
