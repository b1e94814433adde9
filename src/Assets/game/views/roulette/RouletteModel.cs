/*
 * Roulette screen state: fee texts, interactable flags, ad availability and the roller model. It
 * also holds gold and ticket play actions, which OnGoldPlay and OnTicketPlay run through TryInvoke
 * when RouletteView's buttons are clicked.
 */
namespace Assets.game.views.roulette
{
    using System;
    using DraneTro.Async;

    public class RouletteModel : IRouletteModel
    {
        public IAtom<bool> canAdsRoll { get; set; }
        public IAtom<string> goldFee { get; set; }
        public IAtom<bool> goldRollInteractable { get; set; }
        public IRouletteRollerModel roller { get; set; }
        public IAtom<string> ticketFee { get; set; }
        public IAtom<bool> ticketRollInteractable { get; set; }
        public Action onGoldPlay { get; set; }
        public Action onTicketPlay { get; set; }
        public void OnGoldPlay()
     {
            onGoldPlay.TryInvoke();
        }
     public void OnTicketPlay()
     {
            onTicketPlay.TryInvoke();
        }
    }
}
