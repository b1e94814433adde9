/*
 * A grid item view bound to the ILMItem models of a chapter's grid.
 */
using Assets.game.views.common.grid;

namespace Assets.game.views.levelsMap
{
    public interface ILMItemView : IGridItemView<ILMItem>
    {
    }
}
