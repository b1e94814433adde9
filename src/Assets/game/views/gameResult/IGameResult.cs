/*
 * Result screen model: level number, star count, reward texts for stars and double take, backpack
 * items, can-double-take and new-record flags, and take, double-take and replay handlers.
 */
using Assets.game.views.collection;
using DraneTro.Async;

namespace Assets.game.views.gameResult
{
    public interface IGameResult
    {
        IAtom<string> levelNum { get; }

        IAtom<int> stars { get; }

        IAtom<string> starsReward { get; }

        IAtom<string> doubleTakeReward { get; }

        ICollectionItems backpack { get; }

        IAtom<bool> canDoubleTake { get; }

        IAtom<bool> newRecord { get; }

        void OnTake();

        void OnDoubleTake();

        void OnReplay();
    }
}
