using DraneTro.Async;

namespace Assets.game.views.weekBonus
{
    /// <summary>
    /// One day of the weekly bonus; the tile view is picked by the model's interface.
    /// </summary>
    public interface IWeekBonusItemViewModel : IHasKey
    {
        IAtom<string> day { get; }
        IAtom<WeekBonusItemState> state { get; }
    }
}
