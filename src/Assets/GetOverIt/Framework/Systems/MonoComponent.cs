/*
 * Base for components that join a static per-type list while enabled. OnEnable registers the
 * instance and OnDisable removes it, so any override must call base.
 */
using UnityEngine;

namespace Assets.GetOverIt.Framework.Systems
{
    public abstract class MonoComponent<TMonoComponent> : MonoBehaviour, IMonoComponent
        where TMonoComponent : MonoComponent<TMonoComponent>
    {
        protected virtual void OnEnable()
        {
            MonoComponentCollection<TMonoComponent>.Register((TMonoComponent) this);
        }

        protected virtual void OnDisable()
        {
            MonoComponentCollection<TMonoComponent>.Unregister((TMonoComponent) this);
        }
    }
}
