/*
 * Query view with only Show and Hide, both returning Futures.
 */
using DraneTro.Async;

namespace Assets.game.views.game
{
    public interface IGameQueryView
    {
        Future Show();
        Future Hide();
    }
}
