/*
 * Currency bar model: gold and ticket currency models, observable back, bad-internet and settings
 * flags, and back and settings click handlers.
 */
using DraneTro.Async;

namespace Assets.game.views.currencies
{
    public interface ICurrenciesModel
    {
        ICurrencyModel goldModel { get; }

        ICurrencyModel ticketModel { get; }

        IAtom<bool> backVisible { get; }

        IAtom<bool> badInternet { get; }

        IAtom<bool> settingsVisibility { get; }

        void OnBackClick();

        void OnSettingsClick();
    }
}
