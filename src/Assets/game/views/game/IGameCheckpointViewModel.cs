/*
 * Checkpoint model that exposes a gold amount as an observable string.
 */
using DraneTro.Async;

namespace Assets.game.views.game
{
    public interface IGameCheckpointViewModel
    {
        IAtom<string> gold { get; }
    }
}
