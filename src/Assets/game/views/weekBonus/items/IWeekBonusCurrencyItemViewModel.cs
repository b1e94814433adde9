using DraneTro.Async;

namespace Assets.game.views.weekBonus.items
{
    public interface IWeekBonusCurrencyItemViewModel : IWeekBonusItemViewModel
    {
        /// <summary>
        /// Preformatted amount text.
        /// </summary>
        IAtom<string> amount { get; }
        /// <summary>
        /// Currency type key, matched against the view's roots.
        /// </summary>
        IAtom<string> type { get; }
    }
}
