/*
 * Holds an atom of collection item models and an atom of the scrollable item count, both set only
 * in the constructor. Serves as the list model for the collection list views.
 */
using Assets.game.views.common.list;
using DraneTro.Async;

namespace Assets.game.views.collection
{
    public class CollectionItems : ICollectionItems, IListViewModel<ICollectionItemViewModel>
    {
        public CollectionItems(IAtom<ICollectionItemViewModel[]> items, IAtom<int> scrollableItemsCount)
        {
            this.items = items;
            this.scrollableItemsCount = scrollableItemsCount;
		}

        public IAtom<ICollectionItemViewModel[]> items
        {
            get;
            private set;
        }

        public IAtom<int> scrollableItemsCount
        {
            get;
            private set;
		}
    }
}
