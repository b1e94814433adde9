/*
 * Each physics step casts a 0.45-unit ray straight down and publishes the hit result in a static
 * flag shared by every instance.
 */
using UnityEngine;

public class GroundCheck : MonoBehaviour {

    public static bool grounded;

    private Transform transform_m;

	// Use this for initialization
	void Start () {
        transform_m = GetComponent<Transform>();
    }
	
	void FixedUpdate () {
        grounded = Physics.Raycast (transform_m.position, Vector3.down,  0.45f);
	}
}
