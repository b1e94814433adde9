namespace Assets.game.views.weekBonus
{
    /// <summary>
    /// A day's place relative to the current day: Earlier days are already claimed.
    /// </summary>
    public enum WeekBonusItemState
    {
        Earlier,
        Today,
        Tomorrow,
        Later,
    }
}
