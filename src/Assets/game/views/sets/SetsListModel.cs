/*
 * Set only in the constructor, it wraps the atom of set panel models and the atom of scrollable
 * item counts, so it can serve as both the sets list model and a generic list view model.
 */
using Assets.game.views.common.list;
using DraneTro.Async;

namespace Assets.game.views.sets
{
    public class SetsListModel : ISetsListModel, IListViewModel<ISetsPanelViewModel>
    {
        public SetsListModel(IAtom<ISetsPanelViewModel[]> items, IAtom<int> scrollableItemsCount)
        {
            this.items = items;
            this.scrollableItemsCount = scrollableItemsCount;
        }

        public IAtom<ISetsPanelViewModel[]> items { get; private set; }
        public IAtom<int> scrollableItemsCount { get; private set; }
    }
}
