/*
 * Keyed level cell: number, time, unlocked flag, star count and a click handler.
 */
using DraneTro.Async;

namespace Assets.game.views.levelsMap.gridItems
{
    public interface ILMLevel : ILMItem, IHasKey
    {
        IAtom<string> num { get; }

        IAtom<string> time { get; }

        IAtom<bool> unlocked { get; }

        IAtom<int> stars { get; }

        void OnClick();
    }
}
