/*
 * Joystick model with only an unlock click handler.
 */
namespace Assets.game.views.game
{
    public interface IGameJoystickViewModel
    {
        void OnUnlockClick();
    }
}
