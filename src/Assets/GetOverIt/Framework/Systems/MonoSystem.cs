/*
 * Base for systems that read the live list of enabled components of one type from
 * MonoComponentCollection.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.GetOverIt.Framework.Systems
{
    public abstract class MonoSystem<TMonoComponent> : MonoBehaviour
        where TMonoComponent : IMonoComponent
    {
        protected List<TMonoComponent> components
        {
            get { return MonoComponentCollection<TMonoComponent>.components; }
        }
    }
}
