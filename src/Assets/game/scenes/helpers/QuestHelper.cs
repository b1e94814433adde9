/*
 * Formats the current quest's title, description and progress for display, reading Quests on every
 * call. With no current quest, the title and progress are empty, the description is a coming-soon
 * message, the progress fraction is 1 and CanClose returns false.
 */
namespace Assets.game.scenes.helpers
{
    using DraneTro.Localization;
    using Assets.game.logic.quests;
    using DraneTro.Unity;
    
    internal class QuestHelper {
        private readonly Quests m_quests = Locator.Resolve<Quests>();
        public QuestHelper(){}

        public string GetQuestLocalizedTitle() {
            if (m_quests.currentQuest==null)
                return string.Empty;
            return Localization.Localize("QUEST_TITLE","current",m_quests.currentQuestNum,"total",m_quests.totalQuestsNum);
        }

        public string GetQuestLocalizedDescription() {
            if (m_quests.currentQuest==null)
                return Localization.Localize("NEW_QUEST_COMING_SOON");
            return m_quests.currentQuest.settings.localization.Localize();
        }

        public string GetQuestLocalizedProgress() {
            if (m_quests.currentQuest==null)
                return string.Empty;
            return Localization.Localize("QUEST_PROGRESS","current",m_quests.currentQuestValue,"total",m_quests.currentQuestTotal);
        }

        public float GetQuestProgress01() {
            if (m_quests.currentQuest==null)
                return 1;
            // The float cast prevents integer division. Example: 3 of 4 gives 0.75, not 0.
            return (float)m_quests.currentQuestValue/m_quests.currentQuestTotal;
        }

        public bool CanClose() {
            return m_quests.currentQuest!=null;
        }
    }
}
