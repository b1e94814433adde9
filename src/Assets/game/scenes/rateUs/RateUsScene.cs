/*
 * Presents the rate-us prompt and reports the outcome through the caller's completer. Rating
 * completes it with the currently selected stars, which may still be null, and cancel completes it
 * with null. Back presses are ignored until one of those two has happened.
 */
using Assets.game.views.rateUs;
using DraneTro.Async;

namespace Assets.game.scenes.rateUs
{
    internal class RateUsScene : SingleViewScene<RateUsView, RateUsViewModel>
    {
        /// <summary>
        /// Set by either button before completing, so OnBack can tell the prompt has been answered.
        /// </summary>
        private bool m_completed;
        private Atom<int?> m_stars = Atom.Value<int?>(null);
        public RateUsScene(Completer<int?> completer)
        {
            SetHeader(new HeaderState
            {
                back = false,
                gold = false,
                ticket = false,
                settings = true
            });
            CreateView(Defines.UI.RateUs, new RateUsViewModel
            {
                stars = m_stars,
                onRateUsClick = () =>
                {
                    m_completed = true;
                    completer.Complete(m_stars.value);
                },
                onCancel = () =>
                {
                    m_completed = true;
                    completer.Complete(null);
                }
            });
        }

        protected override void OnBack()
        {
            // Back is swallowed while the completer is still pending.
            if (!m_completed)
                return;
            base.OnBack();
        }
    }
}
