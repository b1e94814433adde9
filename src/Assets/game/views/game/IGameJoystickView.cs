/*
 * Joystick view with the same shape as the chest view: unlock point, Show and Hide.
 */
using DraneTro.Async;
using UnityEngine;

namespace Assets.game.views.game
{
    public interface IGameJoystickView
    {
        Vector3 unlockPoint { get; }
        Future Show();
        Future Hide();
    }
}
