/*
 * Integer atom that counts ticks: while active it runs a periodic timer that adds one to its value
 * each interval, and it disposes that timer when inactive. The count lives in a private holder
 * captured by the base getter and setter lambdas.
 */
using Assets.game.logic;
using DraneTro.Async;

namespace Assets.game.logic {
    internal class TimerAtom : Atom<int> {
        private float m_intervalSeconds;
        private Timer m_timer;

        public TimerAtom(float intervalSeconds) : this(intervalSeconds, new TimeContainer()) {}

        /// <summary>
        /// The public constructor creates the holder, so both lambdas share one instance; the count
        /// starts at 0 and is not reset between activations.
        /// </summary>
        private TimerAtom(float intervalSeconds, TimeContainer container) : base(() => container.time, next => container.time = next) {
            m_intervalSeconds = intervalSeconds;
        }

        protected override void OnActive() {
            m_timer = Timer.RunPeriodic(m_intervalSeconds, () => value++);
        }

        protected override void OnInactive() {
            m_timer.Dispose();
        }

        private class TimeContainer {
            public int time;
        }
    }
}
