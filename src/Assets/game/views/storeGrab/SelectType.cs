namespace Assets.game.views.storeGrab
{
    /// <summary>
    /// Unselectable shows neither the select nor the selected marker.
    /// </summary>
    public enum SelectType
    {
        Unselectable,
        CanSelect,
        Selected,
    }
}
