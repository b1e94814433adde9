namespace DraneTro.Quests
{
    /// <summary>
    /// Where a quest variable's value comes from: the settings (ConstValue) or a registered function
    /// (DynamicValue).
    /// </summary>
    public enum QuestVariableType
    {
        ConstValue,
        DynamicValue
    }
}
