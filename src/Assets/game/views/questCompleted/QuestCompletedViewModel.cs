/*
 * Holds the completed quest's title atom for QuestCompletedView.
 */
namespace Assets.game.views.questCompleted
{
    using DraneTro.Async;

    public class QuestCompletedViewModel
    {
        public IAtom<string> questTitle { get; set; }
    }
}
