namespace Assets.game.views.MainScrollView
{
    /// <summary>
    /// The main scroll view binds nothing, so its model carries nothing.
    /// </summary>
    public interface IMainScrollModel
    {
    }
}
