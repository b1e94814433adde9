/*
 * Implements a rule that passes only while the player's gold is below the spin fee but above a
 * configured multiple of it, which targets players close to affording a spin. Example: a fee of
 * 300 and a percent of 0.5 pass for gold above 150 and below 300. Use and view change nothing.
 */
using System;
using Assets.game.logic.account;
using Assets.game.model.ads;
using DraneTro.Logging;
using DraneTro.Unity;

namespace Assets.game.logic.ads.actions {
    internal class RouletteGoldFeePercentAction : IAction {
        private static readonly ILog m_log = LogManager.GetLogger("Ads");

        private readonly AdsActionDef m_def;
        private readonly IAccount m_account = Locator.Resolve<IAccount>();

        public RouletteGoldFeePercentAction(AdsActionDef def) {
            m_def = def;

            if (def.percent <= 0) {
                throw new ArgumentOutOfRangeException("percent", def.percent + " at " + name);
            }
        }

        public string name { get { return m_def.name; } }
        
        public bool IsTrue(string caller) {
            var gold = m_account.gold.value;
            var goldFee = m_account.spinGoldFee.value;
            var goldFeePercent = goldFee * m_def.percent;

            // Both bounds are strict, so gold equal to the fee or to the threshold fails. A
            // percent of 1 or more leaves no gold value that passes.
            if (gold < goldFee && gold > goldFeePercent) {
                return true;
            }

            m_log.DebugFormat("{0} locked by {1} : {2} < {3}", caller, m_def.name, gold, goldFeePercent);
            return false;
        }

        public void OnUse() {
        }

        public void OnView() {
        }
    }
}
