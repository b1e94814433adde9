/*
 * The events that an IScene receives through ApplySceneEvent.
 */
namespace DraneTro.Unity
{
    public enum SceneEvent
    {
        Resume,
        Focus,
        FocusLost,
        Pause,
        Destroy
    }
}
