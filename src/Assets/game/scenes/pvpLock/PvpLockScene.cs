/*
 * Shows the PvP lock screen. Analytics logs a PvP open each time the scene is constructed. The
 * view gets a localized requirement comparing the account's grabbed-set count with the repo's set
 * total, and a close action that routes back from this scene.
 */
using Assets.game.logic.account;
using Assets.game.logic.analytics;
using Assets.game.logic.itemsSetsRepo;
using Assets.game.views.pvpLock;
using DraneTro.Async;
using DraneTro.Localization;
using DraneTro.Unity;

namespace Assets.game.scenes.pvpLock
{
    internal class PvpLockScene : SingleViewScene<PvpLockView, IPvpLock>
    {
        private readonly IAccount m_account = Locator.Resolve<IAccount>();
        private readonly ItemSetsRepo itemSetsRepo = Locator.Resolve<ItemSetsRepo>();
        private readonly IAnalytics m_analytics = Locator.Resolve<IAnalytics>();
        
        public PvpLockScene()
        {
            m_analytics.OpenPvp();
            
            CreateView(
                Defines.UI.PvpLock,
                new PvpLock(
                    Atom.Func(() => Localization.Localize("PVP_LOCK_REQUIREMENT", "current", m_account.grabbedSets.value.Length, "total", itemSetsRepo.setsCount)),
                    () => router.RouteBack(this)));
        }
    }
}
