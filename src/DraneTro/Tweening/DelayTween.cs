/*
 * A tween with no motion: it adds up frame time and reports the overshoot, so a sequence can carry
 * that time into the next tween.
 */
using System;

namespace DraneTro.Tweening
{
    /// <summary>
    /// Waits the given time, then calls onComplete.
    /// </summary>
    internal sealed class DelayTween : TweenBase
    {
        private readonly float m_duration;
        private readonly Action m_onComplete;
        private float m_elapsed;

        public DelayTween(float duration, Action onComplete)
        {
            m_duration = duration;
            m_onComplete = onComplete;
        }

        protected override float OnAdvance(float deltaTime)
        {
            m_elapsed += deltaTime;
            if (m_elapsed < m_duration)
                return -1f;

            // Example: duration 1, elapsed 0.9, delta 0.3 gives elapsed 1.2, so 0.2 is returned as
            // left over.
            var left = m_elapsed - m_duration;
            OnComplete();
            return left;
        }

        protected override void OnComplete()
        {
            m_elapsed = m_duration;
            if (m_onComplete != null)
                m_onComplete();
        }
    }
}
