using System;

namespace DraneTro.Tweening
{
    /// <summary>
    /// A tween runs once: it starts (externStart), advances over frame time and ends either completed
    /// (externComplete) or cancelled (externCancel). Complete() jumps to the end; both are no-ops once it has ended.
    /// </summary>
    public abstract class TweenBase
    {
        private enum State
        {
            Idle,
            Running,
            Completed,
            Cancelled
        }

        private State m_state;

        #region Calls

        public Action externStart { get; set; }

        public Action externComplete { get; set; }

        public Action externCancel { get; set; }

        public bool isRunning { get { return m_state == State.Running; } }

        public bool isEnded { get { return m_state == State.Completed || m_state == State.Cancelled; } }

        public void Complete()
        {
            if (m_state == State.Idle)
                Begin();
            if (m_state != State.Running)
                return;

            OnComplete();
            End();
        }

        public void Cancel()
        {
            if (isEnded)
                return;

            var wasRunning = m_state == State.Running;
            m_state = State.Cancelled;
            if (wasRunning)
                OnCancel();
            if (externCancel != null)
                externCancel();
        }

        #endregion

        #region Running

        internal void Begin()
        {
            if (m_state != State.Idle)
                return;

            m_state = State.Running;
            if (externStart != null)
                externStart();
            if (m_state == State.Running)
                OnBegin();
        }

        /// <summary>
        /// Advances by deltaTime (starting first if idle). Returns the time left over once the tween has
        /// ended, or a negative value while it still runs.
        /// </summary>
        internal float Advance(float deltaTime)
        {
            if (m_state == State.Idle)
                Begin();
            if (m_state != State.Running)
                return deltaTime;

            var left = OnAdvance(deltaTime);
            if (left >= 0f && m_state == State.Running)
                End();
            return left;
        }

        private void End()
        {
            m_state = State.Completed;
            if (externComplete != null)
                externComplete();
        }

        /// <summary>Applies the start state.</summary>
        protected virtual void OnBegin()
        {
        }

        /// <summary>Moves on by deltaTime; returns the time left over when the end is reached, else a negative value.</summary>
        protected abstract float OnAdvance(float deltaTime);

        /// <summary>Applies the end state.</summary>
        protected abstract void OnComplete();

        protected virtual void OnCancel()
        {
        }

        #endregion
    }
}
