/*
 * Shows the quest description and localized progress text from QuestHelper. The header hides back,
 * gold and ticket and shows settings. The constructor also starts a Timer.Delayed(2) callback that
 * routes back from this scene, so the screen leaves on its own.
 */
using Assets.game.scenes.helpers;
using Assets.game.views.questNext;
using DraneTro.Async;

namespace Assets.game.scenes.questNext
{
    internal class QuestNextScene : SingleViewScene<QuestNextView, QuestNextViewModel>
    {
        private readonly QuestHelper m_questHelper = new QuestHelper();
        
        public QuestNextScene()
        {
            SetHeader(new HeaderState
            {
                back = false,
                gold = false,
                ticket = false,
                settings = true
            });
            
            CreateView(
                Defines.UI.QuestNext,
                new QuestNextViewModel
                {
                    questDesc = Atom.Func(() => m_questHelper.GetQuestLocalizedDescription()),
                    questNumber = Atom.Func(() => m_questHelper.GetQuestLocalizedProgress()),
                });
            Timer.Delayed(2, () => router.RouteBack(this));
        }
    }
}
