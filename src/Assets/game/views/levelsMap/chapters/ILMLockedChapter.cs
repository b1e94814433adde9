/*
 * Keyed locked chapter: a header, lock conditions for completed levels and for collected stars, a
 * can-unlock flag, and an unlock handler.
 */
using Assets.game.views.levelsMap.gridItems;
using DraneTro.Async;

namespace Assets.game.views.levelsMap.chapters
{
    public interface ILMLockedChapter : ILMChapter, IHasKey
    {
        ILMChapterHeader header { get; }

        ILMChapterLock completeLevels { get; }

        ILMChapterLock collectStars { get; }

        IAtom<bool> canUnlock { get; }

        void OnUnlockClick();
    }
}
