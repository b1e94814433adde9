using System;
using System.Collections.Generic;
using DraneTro.Unity;

namespace DraneTro.Async
{
    /// <summary>
    /// The result of work that completes once, with success or with an exception. Continuations run
    /// synchronously when it completes, or at once when attached to a completed future, in the order
    /// they were attached. A step that throws fails the future it returns and every step after it.
    /// </summary>
    public class Future
    {
        #region Fields

        // Failed futures nobody had observed when they failed; checked at the end of the frame.
        private static readonly List<Future> m_unobserved = new List<Future>();

        private bool m_completed;
        private bool m_observed;
        private Exception m_error;
        private List<Action> m_continuations;

        #endregion

        /// <summary>
        /// Raised at the end of the frame for each future that failed in it and that nothing observes.
        /// </summary>
        public static event Action<Exception> UnobservedError;

        internal Future()
        {
        }

        #region Factories

        public static Future Value()
        {
            var future = new Future();
            future.Succeed();
            return future;
        }

        public static Future<T> Value<T>(T value)
        {
            var future = new Future<T>();
            future.Succeed(value);
            return future;
        }

        public static Future Error(Exception error)
        {
            var future = new Future();
            future.Fail(error);
            return future;
        }

        public static Future<T> Error<T>(Exception error)
        {
            var future = new Future<T>();
            future.Fail(error);
            return future;
        }

        /// <summary>
        /// A future that never completes.
        /// </summary>
        public static Future Infitite()
        {
            return new Future();
        }

        public static Future Run(Action body)
        {
            try
            {
                body();
            }
            catch (Exception ex)
            {
                return Error(ex);
            }
            return Value();
        }

        public static Future Run(Func<Future> body)
        {
            try
            {
                return Returned(body());
            }
            catch (Exception ex)
            {
                return Error(ex);
            }
        }

        public static Future<T> Run<T>(Func<T> body)
        {
            try
            {
                return Value(body());
            }
            catch (Exception ex)
            {
                return Error<T>(ex);
            }
        }

        public static Future<T> Run<T>(Func<Future<T>> body)
        {
            try
            {
                return Returned(body());
            }
            catch (Exception ex)
            {
                return Error<T>(ex);
            }
        }

        public static Future Sync(Action body)
        {
            return Run(body);
        }

        public static Future<T> Sync<T>(Func<T> body)
        {
            return Run(body);
        }

        /// <summary>
        /// Completes after the given seconds of game time.
        /// </summary>
        public static Future Delayed(float seconds)
        {
            var future = new Future();
            Timer.Delayed(seconds, future.Succeed);
            return future;
        }

        /// <summary>
        /// Completes as the first of the futures completes, with its outcome.
        /// </summary>
        public static Future Any(params Future[] futures)
        {
            var result = new Future();
            foreach (var future in futures)
            {
                future.Forward(result);
            }
            return result;
        }

        /// <summary>
        /// Completes when every future has succeeded, or fails with the first failure.
        /// </summary>
        public static Future All(params Future[] futures)
        {
            var result = new Future();
            var left = futures.Length;
            if (left == 0)
            {
                result.Succeed();
                return result;
            }
            foreach (var future in futures)
            {
                var f = future;
                f.OnComplete(() =>
                {
                    if (f.m_error != null)
                    {
                        result.Fail(f.m_error);
                    }
                    else if (--left == 0)
                    {
                        result.Succeed();
                    }
                });
            }
            return result;
        }

        /// <summary>
        /// Runs body for each item in turn, each after the future of the one before has completed.
        /// </summary>
        public static Future ForEach<T>(IEnumerable<T> items, Func<T, Future> body)
        {
            var chain = Value();
            foreach (var item in items)
            {
                var current = item;
                chain = chain.Then(() => body(current));
            }
            return chain;
        }

        #endregion

        #region Continuations

        public Future Then(Action action)
        {
            var result = new Future();
            OnComplete(() =>
            {
                if (m_error != null)
                {
                    result.Fail(m_error);
                    return;
                }
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    result.Fail(ex);
                    return;
                }
                result.Succeed();
            });
            return result;
        }

        public Future Then(Func<Future> next)
        {
            var result = new Future();
            OnComplete(() =>
            {
                if (m_error != null)
                {
                    result.Fail(m_error);
                    return;
                }
                Continue(next, result);
            });
            return result;
        }

        public Future<T> Then<T>(Func<Future<T>> next)
        {
            var result = new Future<T>();
            OnComplete(() =>
            {
                if (m_error != null)
                {
                    result.Fail(m_error);
                    return;
                }
                Continue(next, result);
            });
            return result;
        }

        /// <summary>
        /// Handles any failure; the returned future succeeds unless the handler throws.
        /// </summary>
        public Future Catch(Action<Exception> handler)
        {
            return Catch<Exception>(handler);
        }

        /// <summary>
        /// Handles failures of type TEx only; other failures pass on unchanged.
        /// </summary>
        public Future Catch<TEx>(Action<TEx> handler) where TEx : Exception
        {
            var result = new Future();
            OnComplete(() =>
            {
                var error = m_error as TEx;
                if (error == null)
                {
                    Forward(result);
                    return;
                }
                try
                {
                    handler(error);
                }
                catch (Exception ex)
                {
                    result.Fail(ex);
                    return;
                }
                result.Succeed();
            });
            return result;
        }

        /// <summary>
        /// Handles failures of type TEx by continuing with the future the handler returns.
        /// </summary>
        public Future Catch<TEx>(Func<TEx, Future> handler) where TEx : Exception
        {
            var result = new Future();
            OnComplete(() =>
            {
                var error = m_error as TEx;
                if (error == null)
                {
                    Forward(result);
                    return;
                }
                Continue(() => handler(error), result);
            });
            return result;
        }

        /// <summary>
        /// Runs the action on success and on failure; the returned future has the same outcome, or
        /// fails with what the action throws.
        /// </summary>
        public Future WhenComplete(Action action)
        {
            var result = new Future();
            OnComplete(() =>
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    result.Fail(ex);
                    return;
                }
                Forward(result);
            });
            return result;
        }

        #endregion

        #region Completion

        internal bool isCompleted
        {
            get { return m_completed; }
        }

        internal Exception error
        {
            get { return m_error; }
        }

        internal void Succeed()
        {
            Complete(null);
        }

        internal void Fail(Exception error)
        {
            Complete(error ?? new ArgumentNullException("error"));
        }

        /// <summary>
        /// Settles the future once; later calls are ignored.
        /// </summary>
        internal void Complete(Exception error)
        {
            if (m_completed)
            {
                return;
            }
            m_completed = true;
            m_error = error;

            if (error != null && !m_observed)
            {
                m_unobserved.Add(this);
                Engine.EnsureStarted();
            }

            var continuations = m_continuations;
            m_continuations = null;
            if (continuations != null)
            {
                foreach (var continuation in continuations)
                {
                    continuation();
                }
            }
        }

        /// <summary>
        /// Runs the continuation once the future completes (at once if it has), and marks the future
        /// as observed.
        /// </summary>
        internal void OnComplete(Action continuation)
        {
            m_observed = true;
            if (m_completed)
            {
                continuation();
                return;
            }
            if (m_continuations == null)
            {
                m_continuations = new List<Action>();
            }
            m_continuations.Add(continuation);
        }

        /// <summary>
        /// Gives this future's outcome to target once it completes.
        /// </summary>
        internal virtual void Forward(Future target)
        {
            OnComplete(() => target.Complete(m_error));
        }

        private static void Continue(Func<Future> next, Future result)
        {
            Future future;
            try
            {
                future = Returned(next());
            }
            catch (Exception ex)
            {
                result.Fail(ex);
                return;
            }
            future.Forward(result);
        }

        internal static void Continue<T>(Func<Future<T>> next, Future<T> result)
        {
            Future<T> future;
            try
            {
                future = Returned(next());
            }
            catch (Exception ex)
            {
                result.Fail(ex);
                return;
            }
            future.Forward(result);
        }

        private static Future Returned(Future future)
        {
            return future ?? Error(new InvalidOperationException("A future step returned null instead of a future."));
        }

        private static Future<T> Returned<T>(Future<T> future)
        {
            return future ?? Error<T>(new InvalidOperationException("A future step returned null instead of a future."));
        }

        /// <summary>
        /// Called by the engine at the end of each frame: raises UnobservedError for the futures
        /// that failed and that nothing has observed since.
        /// </summary>
        internal static void CheckUnobserved()
        {
            if (m_unobserved.Count == 0)
            {
                return;
            }
            var failed = m_unobserved.ToArray();
            m_unobserved.Clear();
            foreach (var future in failed)
            {
                if (future.m_observed)
                {
                    continue;
                }
                future.m_observed = true;
                var handler = UnobservedError;
                if (handler == null)
                {
                    UnityEngine.Debug.LogException(future.m_error);
                    continue;
                }
                try
                {
                    handler(future.m_error);
                }
                catch (Exception ex)
                {
                    UnityEngine.Debug.LogException(ex);
                }
            }
        }

        #endregion
    }
}
