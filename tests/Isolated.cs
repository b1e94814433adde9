using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Loader;

namespace Game.Tests
{
    /// <summary>
    /// Runs a test body in a fresh AssemblyLoadContext, so the game, the framework and the engine stand-in start with
    /// clean statics (Locator, UIViews, timers, the frame loop) in every test.
    /// Usage, first line of a test: <c>if (Isolated.Enter(this)) return;</c>
    /// </summary>
    public static class Isolated
    {
        static bool s_inside;

        /// <summary>
        /// Outside: runs the calling test method again in a fresh context and returns true (the caller returns).
        /// Inside that context: returns false, so the body runs.
        /// </summary>
        public static bool Enter(object test, [CallerMemberName] string method = null)
        {
            if (s_inside)
            {
                return false;
            }
            Call(test, method);
            return true;
        }

        /// <summary>
        /// Runs an instance method of the test's class, with arguments, in a fresh context of its own: e.g. a second
        /// start of the game on the save folder of the first.
        /// </summary>
        public static void Call(object test, string method, params object[] args)
        {
            var context = new Context();
            try
            {
                var assembly = context.LoadFromAssemblyPath(typeof(Isolated).Assembly.Location);
                assembly.GetType(typeof(Isolated).FullName)
                    .GetField(nameof(s_inside), BindingFlags.Static | BindingFlags.NonPublic)
                    .SetValue(null, true);
                var type = assembly.GetType(test.GetType().FullName);
                var instance = Activator.CreateInstance(type);
                try
                {
                    type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .Invoke(instance, args.Length == 0 ? null : args);
                }
                catch (TargetInvocationException ex)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                }
                finally
                {
                    (instance as IDisposable)?.Dispose();
                }
            }
            finally
            {
                s_contexts.Add(context);
            }
        }

        // Contexts are kept, not unloaded: the game scans every loaded assembly for command handlers, and an assembly
        // of a context being unloaded can't be read while another test boots.
        static readonly System.Collections.Generic.List<Context> s_contexts = new System.Collections.Generic.List<Context>();

        /// <summary>
        /// Loads the game, the stand-ins and the tests again; the test framework itself stays shared.
        /// </summary>
        class Context : AssemblyLoadContext
        {
            readonly string m_dir = Path.GetDirectoryName(typeof(Isolated).Assembly.Location);

            public Context() : base(isCollectible: false)
            {
            }

            protected override Assembly Load(AssemblyName name)
            {
                if (name.Name.StartsWith("xunit", StringComparison.Ordinal) || name.Name.StartsWith("System", StringComparison.Ordinal))
                {
                    return null;
                }
                var path = Path.Combine(m_dir, name.Name + ".dll");
                return File.Exists(path) ? LoadFromAssemblyPath(path) : null;
            }
        }
    }
}
