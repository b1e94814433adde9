/*
 * Levels map model that holds a list of chapters.
 */
namespace Assets.game.views.levelsMap
{
    public interface ILevelMap
    {
        ILMChaptersList chapters { get; }
    }
}
