/*
 * Holds one static list per component type, shared by every MonoComponent and MonoSystem of that
 * type. Register appends without checking for duplicates, and Unregister removes one matching
 * entry. The property hands out the list itself.
 */
using System.Collections.Generic;

namespace Assets.GetOverIt.Framework.Systems
{
    public static class MonoComponentCollection<TMonoSystemComponent>
        where TMonoSystemComponent : IMonoComponent
    {
        private static List<TMonoSystemComponent> m_components = new List<TMonoSystemComponent>();

        public static List<TMonoSystemComponent> components
        {
            get { return m_components; }
        }

        public static void Register(TMonoSystemComponent component)
        {
            m_components.Add(component);
        }

        public static void Unregister(TMonoSystemComponent component)
        {
            m_components.Remove(component);
        }
    }
}
