using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Assets.game {
    /// <summary>
    /// Finds command handler types by reflection instead of a hand-kept list.
    /// </summary>
    public static class CommandHandlerUtility {
        /// <summary>
        /// The query is deferred: assemblies are scanned each time the result is enumerated, and
        /// GetTypes throws on an assembly whose types cannot all be loaded.
        /// </summary>
        public static IEnumerable<Type> ResolveCommandHandlers() {
            // Inherited attributes are not counted (inherit is false), so each handler class must
            // carry the attribute itself.
            return AppDomain
                // current app domain by default contains references to whole .NET framework
                // and to Unity too for Unity projects 
                .CurrentDomain
                .GetAssemblies()
                .SelectMany(asm => asm.GetTypes())
                // we need only types that contain 'CommandHandlerAttribute'
                .Where(type => type.GetCustomAttributes(typeof(CommandHandlerAttribute), false).Length > 0);
        }
    }
}
