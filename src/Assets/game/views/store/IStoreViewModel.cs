namespace Assets.game.views.store
{
    public interface IStoreViewModel
    {
        /// <summary>
        /// One entry per store slot, read by index.
        /// </summary>
        IStoreItemModel[] items { get; }
    }
}
