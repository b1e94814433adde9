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
        if (Camera.main == null)
        {
            return;
        }

        // The target keeps this object's own height, so it yaws without tilting up or down.
        transform.LookAt(new Vector3(Camera.main.transform.position.x, transform.position.y, Camera.main.transform.position.z));
    }
}
