/*
 * A list item view bound to collection item models; it adds nothing to IListItemView.
 */
using Assets.game.views.common.list;

namespace Assets.game.views.collection
{
    public interface ICollectionItemView : IListItemView<ICollectionItemViewModel>
    {
    }
}
