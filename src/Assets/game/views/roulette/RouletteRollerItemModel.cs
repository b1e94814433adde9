/*
 * Data for one roulette cell: amount text, rarity key, sprite, and a type string that
 * RouletteRollerItemView uses to pick the cell's layout.
 */
namespace Assets.game.views.roulette
{
    using UnityEngine;
    using DraneTro.Async;

    public class RouletteRollerItemModel : IRouletteRollerItemModel
    {
        public IAtom<string> amount { get; set; }
        public IAtom<string> itemRarity { get; set; }
        public IAtom<Sprite> itemSprite { get; set; }
        public IAtom<string> type { get; set; }
    }
}
