/*
 * Runs a day-by-day bonus sequence whose current day and next unlock time are kept in local
 * storage. timeToNextBonus and canGetNextBonus are derived atoms; the countdown also reads the
 * one-second timer atom. ActivateNextBonus advances the day and schedules the next unlock. Day 0
 * means the sequence has not started and a day past the award count means it is finished; in both
 * cases the countdown is null.
 */
using System;
using Assets.game.logic;
using Assets.game.model.shared.award;
using Assets.game.model.weekBonus;
using DraneTro.Async;
using DraneTro.Storage;
using DraneTro.Unity;

namespace Assets.game.logic.weekBonus {
    public class WeekBonus {
        private readonly WeekBonusDef m_def;
        private readonly IStorage m_localStorage = Locator.Resolve<IStorage>(Defines.ServiceNames.LocalStorage);
        public WeekBonus(WeekBonusDef def) {
            m_def = def;
            currentDay = AtomStorage.IntValue(m_localStorage, "dailyBonusCurrentDay", 0);
            nextTakeBonusTime = AtomStorage.DateTimeValue(m_localStorage, "dailyBonusNextBonusTime", default(DateTime));
            // With nothing stored, the first unlock is scheduled firstInterval from now.
            if (nextTakeBonusTime.value == default(DateTime)) {
                nextTakeBonusTime.value = DateTime.Now + m_def.firstInterval;
            }
            timeToNextBonus = Atom.Func<TimeSpan?>(() => {
                m_timer.Get();
                var day = currentDay.value;
                // Example: with 7 awards, days 1 through 7 report a countdown and day 8 reports
                // null.
                if (day == 0 || day > def.awards.Length) {
                    return null;
                }
                var res = nextTakeBonusTime.value - DateTime.Now;
                // Clamped so that an overdue bonus reads as exactly zero rather than negative.
                return res <= TimeSpan.Zero ? TimeSpan.Zero : res;
            });
            canGetNextBonus = Atom.Func(() => {
                var time = timeToNextBonus.value;
                // True only once the countdown has reached zero; a null countdown gives false.
                return time.HasValue && time.Value == TimeSpan.Zero;
            });
        }
        /// <summary>
        /// Field initializers run before the constructor body, so this timer already exists when
        /// the lambdas above first read it.
        /// </summary>
        private TimerAtom m_timer = new TimerAtom(1);

        public Atom<int> currentDay { get; private set; }

        private Atom<DateTime> nextTakeBonusTime { get; set; }

        public IAtom<TimeSpan?> timeToNextBonus { get; private set; } 

        public IAtom<bool> canGetNextBonus { get; private set; } 

        public int daysCount {
            get { return m_def.awards.Length; }
        }

        public string GetTypeByDay(int day) {
            // Day is 1-based here; the check uses the length of types, which is separate from the
            // length of awards.
            if (day <= 0 || day > m_def.types.Length) {
                throw new IndexOutOfRangeException("day");
            }
            return m_def.types[day - 1];
        }

        public AwardDef GetAwardByDay(int day) {
            if (day <= 0 || day > m_def.awards.Length) {
                throw new IndexOutOfRangeException("day");
            }
            return m_def.awards[day - 1];
        }

        public void ActivateNextBonus() {
            // Starting from day 0 uses firstInterval, and every later step uses interval; the day
            // has no upper bound, so a call after the last award moves the sequence to its
            // finished state.
            if (currentDay.value == 0) {
                currentDay.value = 1;
                currentDay.ForceUpdate();
                nextTakeBonusTime.value = DateTime.Now + m_def.firstInterval;
                nextTakeBonusTime.ForceUpdate();
            }
            else {
                currentDay.value++;
                currentDay.ForceUpdate();
                nextTakeBonusTime.value = DateTime.Now + m_def.interval;
                nextTakeBonusTime.ForceUpdate();
            }
        }
    }
}
