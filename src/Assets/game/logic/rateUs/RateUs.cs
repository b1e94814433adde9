/*
 * Counts completed levels in a persisted counter and signals the rate prompt only while the count
 * equals exactly five. Rating sets the counter to -1, which freezes counting, and cancelling
 * restarts it from zero.
 */
using DraneTro.Async;
using DraneTro.Storage;
using DraneTro.Unity;

namespace Assets.game.logic.rateUs
{
	class RateUs
	{
		public RateUs()
		{
			m_counter = AtomStorage.IntValue(m_storage, "ru.cc", 0);
		}

		public bool shouldShowRateUs
		{
			get
			{
				return m_counter.value == 5;
			}
		}

		public void OnNewLevelComplete()
		{
			if (m_counter.value == -1)
			{
				return;
			}
			++m_counter.value;
		}

		public void OnRateUs()
		{
			m_counter.value = -1;
		}

		public void OnRateUsCancel()
		{
			m_counter.value = 0;
		}


		readonly IStorage m_storage = Locator.Resolve<IStorage>();
		Atom<int> m_counter;
	}
}
