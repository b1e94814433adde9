using UnityEngine;

/// <summary>
/// Cares about persisting current Game Object to all next loaded scenes.
/// </summary>
public class DontDestroyOnLoad : MonoBehaviour
{
    /// <summary>
    /// Runs in Start, so a scene load before this object's first frame still destroys it. Unity
    /// keeps only root objects alive.
    /// </summary>
    void Start()
    {
        DontDestroyOnLoad(this);
        DontDestroyOnLoad(gameObject);
    }
}
