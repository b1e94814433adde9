namespace Assets.game.views.levelsMap
{
    /// <summary>
    /// Base of every item in a chapter's grid.
    /// </summary>
    public interface ILMItem : IHasKey
    {
    }
}
