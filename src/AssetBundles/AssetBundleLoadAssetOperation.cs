/*
 * Defines an asset-loading operation that returns its loaded object as a requested type. The
 * simulation variant wraps an object it is handed up front and reports itself finished from the
 * start: completed state, full progress, no error, and nothing left to update.
 */
using UnityEngine;

namespace AssetBundles
{
    public abstract class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
    {
        public abstract T GetAsset<T>() where T : UnityEngine.Object;
    }

    public class AssetBundleLoadAssetOperationSimulation : AssetBundleLoadAssetOperation
    {
        private Object m_SimulatedObject;
        public AssetBundleLoadAssetOperationSimulation(Object simulatedObject)
        {
            m_SimulatedObject = simulatedObject;
        }

        public override AssetBundleLoadState state
        {
            get { return AssetBundleLoadState.Completed; }
        }

        public override float progress
        {
            get { return 1f; }
        }

        public override string error
        {
            get
            {
                return null;
            }
        }

        public override T GetAsset<T>()
        {
            // The `as` cast yields null when the wrapped object is not a T, rather than throwing.
            return m_SimulatedObject as T;
        }

        public override bool Update()
        {
            return false;
        }

        public override bool IsDone()
        {
            return true;
        }
    }
}
