/*
 * Three set categories, KNIFE, BOX and CHAR, named in upper case.
 */
namespace Assets.game.model.itemSet
{
    public enum ItemSetType
    {
        KNIFE,
        BOX,
        CHAR,
    }
}
