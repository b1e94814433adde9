/*
 * Keyed revealed chapter: a header plus a grid view model of level items.
 */
using Assets.game.views.common.grid;
using Assets.game.views.levelsMap.gridItems;

namespace Assets.game.views.levelsMap.chapters
{
    public interface ILMRevealedChapter : ILMChapter, IHasKey
    {
        ILMChapterHeader header { get; }

        IGridViewModel<ILMItem> levels { get; }
    }
}
