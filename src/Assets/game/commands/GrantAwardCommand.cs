/*
 * Grants one award by adding it to the account and, for gold, advancing the matching quest
 * property by the award amount. The work runs inside Future.Run and is logged at debug level.
 */
using Assets.game.logic.account;
using Assets.game.model.shared.award;
using Assets.game.scenes;
using DraneTro;
using DraneTro.Async;
using DraneTro.Logging;
using DraneTro.Quests;
using DraneTro.Unity;

namespace Assets.game.commands
{
    public sealed class GrantAwardCommand
    {
        // ---

        public GrantAwardCommand(AwardDef award)
        {
            m_award = award;
        }

        // ---

        public Future Execute()
        {
            return Future.Run(() =>
            {
                m_account.AddAward(m_award);

                // Only Gold feeds a quest property; every other award type is only added to the
                // account.
                switch (m_award.type)
                {
                    case AwardType.Gold:
                        m_questSystem.IncrementProperty(QuestDefines.Properties.Gold, m_award.amount);
                        break;
                }

                m_log.DebugFormat("Completed, award={0}", m_award);
            });
        }

        // ---
        readonly AwardDef m_award;
        /// <summary>
        /// Resolved when the command is constructed, so QuestSystem and IAccount must already be
        /// registered in Locator at that point.
        /// </summary>
        readonly QuestSystem m_questSystem = Locator.Resolve<QuestSystem>();
        readonly IAccount m_account = Locator.Resolve<IAccount>();
        // ---

        private static readonly ILog m_log = LogManager.GetLogger<GrantAwardCommand>();
    }
}
