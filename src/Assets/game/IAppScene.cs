/*
 * Extends the library IScene with a Back method.
 */
using DraneTro.Unity;

namespace Assets.game
{
    interface IAppScene : IScene
    {
        void Back();
    }
}
