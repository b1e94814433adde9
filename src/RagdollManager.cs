/*
 * When a Hammer-tagged collider hits this body, the center rigidbody leaves kinematic mode and
 * starts responding to physics.
 */
using UnityEngine;

public class RagdollManager : MonoBehaviour {

	public Rigidbody center;

	void OnCollisionEnter(Collision other)
	{
		if (other.transform.tag == "Hammer")
        {
			center.isKinematic = false;
		}
	}
}
