/*
 * Three horizontal alignments: Left, Center and Right.
 */
namespace Assets.game.views.common
{
    public enum HorizontalAlignment
    {
        Left,
        Center,
        Right,
    }
}
