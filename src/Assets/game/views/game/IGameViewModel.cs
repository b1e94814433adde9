/*
 * In-game model that groups the checkpoint, chest, query, gold and joystick sub-models, plus
 * settings and backpack click actions.
 */
using Assets.game.views.currencies;
using System;

namespace Assets.game.views.game
{
    public interface IGameViewModel
    {
        Action onSettingsClick { get; }

        Action onBackpackClick { get; }

        IGameCheckpointViewModel checkpoint { get; }

        IGameChestViewModel chest { get; }

        IGameQueryViewModel query { get; }

        ICurrencyModel gold { get; }

        IGameJoystickViewModel joystick { get; }
    }
}
