/*
 * Exposes the ads time bonus to the main menu as atoms, whether a bonus is ready and a localized
 * countdown, plus a grab action that the owning scene assigns after construction.
 */
using System;
using Assets.game.logic.adsTimeBonus;
using Assets.game.views.mainMenu;
using DraneTro.Async;
using DraneTro.Localization;
using DraneTro.Unity;

namespace Assets.game.scenes.main
{
	internal class MainMenuBonusViewModel : IMainMenuBonusViewModel
	{
		readonly AdsTimeBonus m_bonus = Locator.Resolve<AdsTimeBonus>();

		public MainMenuBonusViewModel()
		{
			ready = m_bonus.hasBonus;
			timeLeft = Atom.Func(() =>
			{
				var time = m_bonus.timeLeft.value;
				var hours = (int)time.TotalHours;
				var minutes = time.Minutes;
				var seconds = time.Seconds;

                // Hours win once a whole hour remains: 1h 5m 30s shows hours and minutes, 59m 30s
                // shows minutes and seconds, and 45s shows seconds only.
                if (hours >= 1)
                {
                    return Localization.Localize("TIME_H_M", "hour", hours, "min", minutes);
                }
				return minutes >= 1 ? Localization.Localize("TIME_M_S", "min", minutes, "sec", seconds) : Localization.Localize("TIME_S", "sec", seconds);
            });
		}

        public IAtom<bool> ready { get; private set; }

        public IAtom<string> timeLeft { get; private set; }

        public Action onGrab { get; set; }

        public void OnGrab()
        {
            onGrab.TryInvoke();
        }
    }
}
