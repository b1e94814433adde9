/*
 * The collection list's model: an IListViewModel of collection items, with nothing added.
 */
using Assets.game.views.common.list;

namespace Assets.game.views.collection
{
    public interface ICollectionItems : IListViewModel<ICollectionItemViewModel>
    {
    }
}
