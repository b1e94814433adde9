/*
 * The chapter list's model: an IListViewModel of ILMChapter entries, with nothing added.
 */
using Assets.game.views.common.list;

namespace Assets.game.views.levelsMap
{
    public interface ILMChaptersList : IListViewModel<ILMChapter>
    {
    }
}
