/*
 * Decides whether the "starterpack" offer is inside its active window. The first read of the
 * activation time stores DateTime.Now under "spack.at". From then on, the time elapsed since that
 * moment is taken modulo the item's cycle length, so the offer repeats: it is active for the first
 * intervalActiveMinutes of every intervalMinutes cycle.
 */
using System;
using Assets.game.model.starterpack;
using DraneTro.Async;
using DraneTro.Storage;
using DraneTro.Unity;

namespace Assets.game.logic.starterpack {
    public class Starterpack {
        private readonly StarterpackDef m_def;
        private readonly IStorage m_storage = Locator.Resolve<IStorage>();
        private string m_starterpackKey = "starterpack";
        private Atom<DateTime> m_activationTimeCore;
        private Atom<DateTime> m_activationTime;
        private TimerAtom m_secondAtom = new TimerAtom(1);

        public Starterpack(StarterpackDef def) {
            m_def = def;
            m_activationTimeCore = AtomStorage.DateTimeValue(m_storage, "spack.at", default(DateTime));
            // Lazily fixes the activation moment: a default value means nothing was stored yet, so
            // the current time is written back to storage once.
            m_activationTime = Atom.Func(() => {
                if (m_activationTimeCore.value == default(DateTime)) {
                    m_activationTimeCore.value = DateTime.Now;
                }
                return m_activationTimeCore.value;
            });
        }

        public StarterpackItemDef currentItem {
            get { return m_def.items[m_starterpackKey]; }
        }

        public bool isCurrentActive {
            // Disabled items are never active, whatever the elapsed time.
            get { return currentItem.enabled && currentIntervalSeconds < currentItem.intervalActiveMinutes * 60; }
        }

        public TimeSpan? currentActiveTimeLeft {
            get { return isCurrentActive ? TimeSpan.FromSeconds(currentItem.intervalActiveMinutes * 60 - currentIntervalSeconds) : (TimeSpan?)null; }
        }

        private int currentIntervalSeconds {
            get {
                // The timer's value is discarded; only the read of the one-second atom matters
                // here.
                m_secondAtom.Get();
                // Example: with intervalMinutes 60 and intervalActiveMinutes 10, an elapsed 7230 s
                // gives 7230 % 3600 = 30, so the item is active with 570 s left; an elapsed 4300 s
                // gives 700, which is past 600, so currentActiveTimeLeft is null. An
                // intervalMinutes of 0 throws DivideByZeroException.
                return (int)(DateTime.Now - m_activationTime.value).TotalSeconds % (currentItem.intervalMinutes * 60);
            }
        }

        public StarterpackItemDef GetItem(string key) {
            return m_def.items[key];
        }
    }
}
