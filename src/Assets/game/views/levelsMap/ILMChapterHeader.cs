/*
 * Chapter header with an observable number and name, both strings.
 */
using DraneTro.Async;

namespace Assets.game.views.levelsMap
{
    public interface ILMChapterHeader
    {
        IAtom<string> num { get; }

        IAtom<string> name { get; }
    }
}
