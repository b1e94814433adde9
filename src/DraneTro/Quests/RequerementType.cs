namespace DraneTro.Quests
{
    /// <summary>
    /// What completes a quest: a counted property (Int) or its required sub-quests in turn (Quests).
    /// </summary>
    public enum RequerementType
    {
        Int,
        Quests
    }
}
