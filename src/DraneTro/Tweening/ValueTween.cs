/*
 * Turns elapsed time into eased progress for the apply callback. OnBegin applies the eased start
 * value. Each OnAdvance adds the frame's time and applies the eased fraction. Once the duration is
 * reached it applies the end value and returns the time past the end, or -1 while still running.
 * OnComplete jumps straight to the end value.
 */
using System;

namespace DraneTro.Tweening
{
    /// <summary>
    /// Drives an apply callback with the eased progress 0..1 over a duration.
    /// </summary>
    internal sealed class ValueTween : TweenBase
    {
        private readonly float m_duration;
        private readonly Easing m_easing;
        private readonly Action<float> m_apply;
        private float m_elapsed;

        public ValueTween(float duration, Easing easing, Action<float> apply)
        {
            m_duration = duration;
            m_easing = easing ?? Easings.Linear;
            m_apply = apply;
        }

        protected override void OnBegin()
        {
            m_elapsed = 0f;
            m_apply(m_easing(0f));
        }

        protected override float OnAdvance(float deltaTime)
        {
            m_elapsed += deltaTime;
            // With a zero duration, the first advance by a non-negative time lands here, so the
            // division below never sees a zero.
            if (m_elapsed >= m_duration)
            {
                m_apply(m_easing(1f));
                // Example: duration 0.5, elapsed 0.4 and delta 0.3 give elapsed 0.7, which applies
                // easing(1) and returns 0.2.
                return m_elapsed - m_duration;
            }

            m_apply(m_easing(m_elapsed / m_duration));
            return -1f;
        }

        protected override void OnComplete()
        {
            m_elapsed = m_duration;
            m_apply(m_easing(1f));
        }
    }
}
