namespace Assets.game.views.authors
{
    /// <summary>
    /// The authors screen shows only what its prefab holds, so its model carries nothing.
    /// </summary>
    public interface IAuthorsViewModel
    {
    }
}
