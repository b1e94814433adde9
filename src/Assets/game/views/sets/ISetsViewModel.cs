/*
 * Sets screen model that exposes one sets list model.
 */
using Assets.game.model.item;

namespace Assets.game.views.sets
{
    public interface ISetsViewModel
    {
        ISetsListModel Sets { get; }
    }
}
