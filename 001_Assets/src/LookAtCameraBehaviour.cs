using UnityEngine;

/// <summary>
/// Turns this object towards the current camera each frame, turning only about the vertical axis.
/// </summary>
public class LookAtCameraBehaviour : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {
        if (Camera.current == null)
        {
            return;
        }

        // The target keeps this object's own height, so it yaws without tilting up or down.
        transform.LookAt(new Vector3(Camera.current.transform.position.x, transform.position.y, Camera.current.transform.position.z));
    }
}
