namespace DraneTro.Unity
{
    /// <summary>
    /// A scene driven by Router through scene events.
    /// </summary>
    public interface IScene
    {
        SceneState sceneState { get; }

        void ApplySceneEvent(SceneEvent sceneEvent);
    }
}
