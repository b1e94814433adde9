namespace DraneTro.Unity
{
    /// <summary>
    /// A scene starts Suspended, runs, takes focus and back, and ends Destroyed.
    /// </summary>
    public enum SceneState
    {
        Suspended,
        Running,
        Focused,
        Destroyed
    }
}
