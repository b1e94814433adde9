using System;
using System.Collections.Generic;

namespace DraneTro.Unity
{
    /// <summary>
    /// Service registry keyed by the type given at registration (the static type at the call site)
    /// and an optional name. Registering the same key again replaces the service.
    /// </summary>
    public static class Locator
    {
        #region Fields

        private static readonly Dictionary<(Type, string), object> m_services = new Dictionary<(Type, string), object>();

        #endregion

        #region Calls

        public static void Register<T>(T instance, string name = null)
        {
            m_services[(typeof(T), name)] = instance;
        }

        public static T Resolve<T>()
        {
            return Resolve<T>(null);
        }

        public static T Resolve<T>(string name)
        {
            object instance;
            if (!m_services.TryGetValue((typeof(T), name), out instance))
            {
                throw new InvalidOperationException(name == null
                    ? string.Format("Locator: no {0} is registered.", typeof(T).FullName)
                    : string.Format("Locator: no {0} is registered as \"{1}\".", typeof(T).FullName, name));
            }
            return (T)instance;
        }

        #endregion
    }
}
