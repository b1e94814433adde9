/*
 * Names the three buttons an alert can report: cancel, positive and negative.
 */
namespace Assets.game
{
    enum AlertButton
    {
        Cancel,
        Positive,
        Negative,
    }
}
