/*
 * The sets list's model: an IListViewModel of set panel models, with nothing added.
 */
using Assets.game.views.common.list;

namespace Assets.game.views.sets
{
    public interface ISetsListModel : IListViewModel<ISetsPanelViewModel>
    {
    }
}
