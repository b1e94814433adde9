/*
 * A library IScene that also exposes an IView.
 */
using Assets.game.views;
using DraneTro.Unity;

namespace Assets.game.scenes
{
    public interface ISceneWithView : IScene
    {
        IView view { get; }
    }
}
