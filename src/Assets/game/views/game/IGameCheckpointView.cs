/*
 * Checkpoint view with a single Animate call.
 */
namespace Assets.game.views.game
{
    public interface IGameCheckpointView
    {
        void Animate();
    }
}
