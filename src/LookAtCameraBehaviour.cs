/*
 * Every frame, turns to face the main camera's x and z at this object's own height, so it turns
 * only about the vertical axis. It does nothing when Camera.main is null.
 */
using UnityEngine;

public class LookAtCameraBehaviour : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {
        var camera = Camera.main;
        if (camera == null)
        {
            return;
        }

        transform.LookAt(new Vector3(camera.transform.position.x, transform.position.y, camera.transform.position.z));
    }
}
