/*
 * Joystick model that stores one callback and runs it through TryInvoke when OnUnlockClick is
 * called.
 */
using System;
using DraneTro.Async;
using UnityEngine;

namespace Assets.game.views.game {

    public class GameJoystickViewModel : IGameJoystickViewModel {

        public GameJoystickViewModel(Action onUnlock) {
            this.onUnlock = onUnlock;
        }

        public Action onUnlock { get; }

        public void OnUnlockClick() => onUnlock.TryInvoke();
    }

}
