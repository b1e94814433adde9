/*
 * Query model: observable title, message and integer id.
 */
using DraneTro.Async;

namespace Assets.game.views.game
{
    public interface IGameQueryViewModel
    {
        IAtom<string> title { get; }

        IAtom<string> message { get; }

        IAtom<int> id { get; }
    }
}
