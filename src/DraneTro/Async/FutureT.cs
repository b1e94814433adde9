using System;

namespace DraneTro.Async
{
    /// <summary>
    /// A future with a value. Steps that take no value pass it on; the overloads of Future are declared
    /// again here because a derived overload that fits would otherwise hide them.
    /// </summary>
    public class Future<T> : Future
    {
        #region Fields

        private T m_value;

        #endregion

        internal Future()
        {
        }

        #region Continuations

        /// <summary>
        /// Runs the action and passes the value on.
        /// </summary>
        public new Future<T> Then(Action action)
        {
            return Then(value => action());
        }

        /// <summary>
        /// Runs the action with the value and passes the value on.
        /// </summary>
        public Future<T> Then(Action<T> action)
        {
            var result = new Future<T>();
            OnComplete(() =>
            {
                if (error != null)
                {
                    result.Fail(error);
                    return;
                }
                try
                {
                    action(m_value);
                }
                catch (Exception ex)
                {
                    result.Fail(ex);
                    return;
                }
                result.Succeed(m_value);
            });
            return result;
        }

        public new Future Then(Func<Future> next)
        {
            return base.Then(next);
        }

        public new Future<R> Then<R>(Func<Future<R>> next)
        {
            return base.Then(next);
        }

        public Future Then(Func<T, Future> next)
        {
            return base.Then(() => next(m_value));
        }

        public Future<R> Then<R>(Func<T, Future<R>> next)
        {
            return base.Then(() => next(m_value));
        }

        /// <summary>
        /// Handles failures of type TEx; the returned future then holds the default value.
        /// </summary>
        public new Future<T> Catch<TEx>(Action<TEx> handler) where TEx : Exception
        {
            return Catch<TEx>(ex =>
            {
                handler(ex);
                return default(T);
            });
        }

        /// <summary>
        /// Handles failures of type TEx by answering a value in place of the failed one.
        /// </summary>
        public Future<T> Catch<TEx>(Func<TEx, T> handler) where TEx : Exception
        {
            var result = new Future<T>();
            OnComplete(() =>
            {
                var failure = error as TEx;
                if (failure == null)
                {
                    Forward(result);
                    return;
                }
                T value;
                try
                {
                    value = handler(failure);
                }
                catch (Exception ex)
                {
                    result.Fail(ex);
                    return;
                }
                result.Succeed(value);
            });
            return result;
        }

        /// <summary>
        /// If this future has not completed within the given seconds of game time, the result
        /// continues with the future that onTimeout returns instead.
        /// </summary>
        public Future<T> Timeout(float seconds, Func<Future<T>> onTimeout)
        {
            var result = new Future<T>();
            var timedOut = false;
            var timer = Timer.Delayed(seconds, () =>
            {
                if (isCompleted)
                {
                    return;
                }
                timedOut = true;
                Continue(onTimeout, result);
            });
            OnComplete(() =>
            {
                timer.Dispose();
                if (!timedOut)
                {
                    Forward(result);
                }
            });
            return result;
        }

        #endregion

        #region Completion

        internal void Succeed(T value)
        {
            if (isCompleted)
            {
                return;
            }
            m_value = value;
            Complete(null);
        }

        internal override void Forward(Future target)
        {
            OnComplete(() =>
            {
                var typed = target as Future<T>;
                if (error == null && typed != null)
                {
                    typed.Succeed(m_value);
                }
                else
                {
                    target.Complete(error);
                }
            });
        }

        #endregion
    }
}
