/*
 * Declares app-wide services for scenes: toasts, simulated currency at a position, refreshing or
 * freezing amounts, main menu scrolling, header visibility flags, and command execution that
 * returns a Future.
 */
using Assets.game.views.currencies;
using DraneTro.Async;
using UnityEngine;

namespace Assets.game
{
    public interface IAppContext
    {
        void Toast(string message);
        void SimulateCurrency(
            string item,
            int amount,
            Vector2 position,
            CurrencyPositionType type = CurrencyPositionType.Legacy
        );
        void UpdateAmounts();
        void FreezeAmounts();
        void MainMenuScroll(int index);
        void SetHeaderEnabled(bool? back, bool? gold, bool? ticket, bool? settings, bool? footer);
        Future ExecuteCommand(ICommand command);
        Future<TResult> ExecuteCommand<TResult>(ICommand<TResult> command);
    }
}
