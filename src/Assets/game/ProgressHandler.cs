/*
 * Callback that receives a float progress value and a message string.
 */
namespace Assets.game
{
    public delegate void ProgressHandler(float progress, string message);
}
