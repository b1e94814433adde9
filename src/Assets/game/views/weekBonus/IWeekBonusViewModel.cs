using System;
using DraneTro.Async;

namespace Assets.game.views.weekBonus
{
    public interface IWeekBonusViewModel
    {
        IAtom<IWeekBonusItemViewModel[]> items { get; }
        IAtom<bool> canGrab { get; }
        /// <summary>
        /// Preformatted countdown to the next bonus; empty when there is none.
        /// </summary>
        IAtom<string> timeLeft { get; }
        Action onGrab { get; }
    }
}
