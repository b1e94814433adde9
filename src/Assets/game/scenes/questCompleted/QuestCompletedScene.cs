/*
 * Shows the quest title supplied by QuestHelper with a header that hides back, gold and ticket but
 * shows settings. A timer started in the constructor routes back out of this scene after
 * Timer.Delayed(2).
 */
using Assets.game.scenes.helpers;
using Assets.game.views.questCompleted;
using DraneTro.Async;

namespace Assets.game.scenes.questCompleted
{
    internal class QuestCompletedScene : SingleViewScene<QuestCompletedView, QuestCompletedViewModel>
    {
        private readonly QuestHelper m_questHelper = new QuestHelper();
        
        public QuestCompletedScene()
        {
            SetHeader(new HeaderState
            {
                back = false,
                gold = false,
                ticket = false,
                settings = true
            });
            
            CreateView(
                Defines.UI.QuestCompleted,
                new QuestCompletedViewModel
                {
                    questTitle = Atom.Func(() => m_questHelper.GetQuestLocalizedTitle()),
                });
            // The timer starts at construction, so the scene closes on its own without user input.
            Timer.Delayed(2, () => router.RouteBack(this));
        }
    }
}
