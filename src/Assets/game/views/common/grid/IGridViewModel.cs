/*
 * Grid contents held as one observable array of item view models.
 */
using DraneTro.Async;

namespace Assets.game.views.common.grid
{
    public interface IGridViewModel<TItemViewModel>
    {
        IAtom<TItemViewModel[]> items { get; }
    }
}
