/*
 * Chains tweens for Tween.sequence by calling each one's Begin and Advance itself, moving on when
 * one ends and passing its left-over time to the next within the same frame.
 */
namespace DraneTro.Tweening
{
    /// <summary>
    /// Runs its tweens one after another, carrying the time left over by one into the next.
    /// </summary>
    internal sealed class SequenceTween : TweenBase
    {
        private readonly TweenBase[] m_tweens;
        private int m_index;

        public SequenceTween(TweenBase[] tweens)
        {
            m_tweens = tweens ?? new TweenBase[0];
        }

        protected override void OnBegin()
        {
            m_index = 0;
            if (m_tweens.Length > 0)
                m_tweens[0].Begin();
        }

        protected override float OnAdvance(float deltaTime)
        {
            while (m_index < m_tweens.Length)
            {
                var tween = m_tweens[m_index];
                var left = tween.Advance(deltaTime);
                // Stops when the current tween still runs, or when a callback ended this sequence,
                // so its own state is no longer Running.
                if (!tween.isEnded || !isRunning)
                    return -1f;

                deltaTime = left;
                m_index++;
                if (m_index < m_tweens.Length)
                    m_tweens[m_index].Begin();
            }
            return deltaTime;
        }

        protected override void OnComplete()
        {
            // Completing jumps every remaining tween, the current one included, to its end in
            // order.
            for (; m_index < m_tweens.Length; m_index++)
                m_tweens[m_index].Complete();
        }

        protected override void OnCancel()
        {
            if (m_index < m_tweens.Length)
                m_tweens[m_index].Cancel();
        }
    }
}
