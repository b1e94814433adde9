namespace Assets.game.views.levelsMap.chapters
{
    /// <summary>
    /// A placeholder chapter that holds only its key.
    /// </summary>
    public interface ILMComingSoonChapter : ILMChapter, IHasKey
    {
    }
}
