namespace Assets.game.views.levelsMap
{
    /// <summary>
    /// Base of every chapter model; the list picks the chapter view by the model's interface.
    /// </summary>
    public interface ILMChapter : IHasKey
    {
    }
}
