namespace AssetBundles
{
    /// <summary>
    /// A loading step driven by calling Update until it returns false; IsDone tells whether it
    /// finished, error why it failed.
    /// </summary>
    public abstract class AssetBundleLoadOperation
    {
        public abstract string error { get; }

        public abstract float progress { get; }

        public abstract AssetBundleLoadState state { get; }

        /// <summary>
        /// Advances the operation; true while it still has work to do.
        /// </summary>
        public abstract bool Update();

        public abstract bool IsDone();
    }
}
