/*
 * Joystick contents as collection items, plus an onGrab action.
 */
using Assets.game.views.collection;
using System;

namespace Assets.game.views.joystick
{
    public interface IJoystickModel
    {
        ICollectionItems items { get; }

        Action onGrab { get; }
    }
}
