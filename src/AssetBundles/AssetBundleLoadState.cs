/*
 * The stages an AssetBundleLoadOperation reports through its state property.
 */
namespace AssetBundles
{
    public enum AssetBundleLoadState
    {
        Downloading,
        Creating,
        Completed
    }
}
