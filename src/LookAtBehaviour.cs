/*
 * Turns this object to face Target every frame, and skips the turn while Target is null.
 */
using UnityEngine;

public class LookAtBehaviour : MonoBehaviour
{
    public Transform Target;

    void Start()
    {

    }

    void Update()
    {
        if (Target != null)
        {
            transform.LookAt(Target);
        }
    }
}
