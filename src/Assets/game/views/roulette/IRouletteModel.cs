/*
 * Roulette screen model: a roller sub-model, an ads-roll flag, gold and ticket fee texts, a roll
 * interactability flag for each currency, and gold and ticket play handlers.
 */
using DraneTro.Async;

namespace Assets.game.views.roulette
{
    public interface IRouletteModel
    {
        IRouletteRollerModel roller { get; }

        IAtom<bool> canAdsRoll { get; }

        IAtom<string> goldFee { get; }
        IAtom<string> ticketFee { get; }

        IAtom<bool> goldRollInteractable { get; }
        IAtom<bool> ticketRollInteractable { get; }

        void OnGoldPlay();

        void OnTicketPlay();
    }
}
