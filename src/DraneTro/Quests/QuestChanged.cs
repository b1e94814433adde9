/*
 * Callback shape that receives the quest that changed.
 */
namespace DraneTro.Quests
{
    public delegate void QuestChanged(Quest quest);
}
