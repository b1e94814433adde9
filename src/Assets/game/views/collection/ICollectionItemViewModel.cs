namespace Assets.game.views.collection
{
    /// <summary>
    /// Common base of every item shown in a collection list; the view is picked by the model's
    /// interface.
    /// </summary>
    public interface ICollectionItemViewModel : IHasKey
    {
    }
}
