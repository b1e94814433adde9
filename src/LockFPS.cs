using UnityEngine;

/// <summary>
/// Forces target framerate for the Game Object
/// </summary>
public class LockFPS : MonoBehaviour
{
    /// <summary>
    /// Read once in Start; changing it in the inspector later has no effect on a running object.
    /// </summary>
    [SerializeField]
    [Delayed]
    private int m_targetFrameRate = 60;
    
    void Start()
    {
        SetTargetFrameRate(m_targetFrameRate);
    }

    /// <summary>
    /// Force the target framerate for the Game Object
    /// </summary>
    private void SetTargetFrameRate(int fps)
    {
        // This is a global application setting, not a per-object one, so the last LockFPS to start
        // wins.
        Application.targetFrameRate = fps;
    }
}
