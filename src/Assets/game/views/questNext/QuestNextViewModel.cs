/*
 * Holds description and number text atoms for QuestNextView.
 */
namespace Assets.game.views.questNext
{
    using DraneTro.Async;

    public class QuestNextViewModel
    {
        public IAtom<string> questDesc { get; set; }
        public IAtom<string> questNumber { get; set; }
    }
}
