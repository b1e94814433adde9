/*
 * Immutable model for the in-game screen that bundles the submodels for checkpoint, chest, query,
 * gold and joystick with the settings and backpack callbacks. The constructor stores each value
 * once, and get-only properties expose them for the view to read when it activates and when
 * buttons are clicked.
 */
using System;
using Assets.game.views.currencies;

namespace Assets.game.views.game {

    public class GameViewModel : IGameViewModel {

        public GameViewModel(IGameCheckpointViewModel checkpoint, IGameChestViewModel chest,
                             IGameQueryViewModel query, ICurrencyModel gold, IGameJoystickViewModel joystick,
                             Action onSettingsClick,
                             Action onBackpackClick) {
            this.checkpoint = checkpoint;
            this.chest = chest;
            this.query = query;
            this.gold = gold;
            this.onSettingsClick = onSettingsClick;
            this.onBackpackClick = onBackpackClick;
            this.joystick = joystick;
        }

        public IGameCheckpointViewModel checkpoint { get; }
        public IGameChestViewModel chest { get; }
        public IGameQueryViewModel query { get; }
        public ICurrencyModel gold { get; }
        public IGameJoystickViewModel joystick { get;}
        public Action onSettingsClick { get; }
        public Action onBackpackClick { get; }
    }

}
