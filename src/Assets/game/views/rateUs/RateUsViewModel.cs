/*
 * Holds the nullable star rating, which the view treats as no choice when null, plus the rate and
 * cancel callbacks.
 */
namespace Assets.game.views.rateUs
{
    using System;
    using DraneTro.Async;

    public class RateUsViewModel
    {
        public Atom<int?> stars { get; set; }
        public Action onRateUsClick { get; set; }
        public Action onCancel { get; set; }
    }
}
