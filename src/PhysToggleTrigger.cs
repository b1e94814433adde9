/*
 * One-shot switch: the first Player entry turns on the PhysMovingPlatform on controlObject, and
 * nothing here turns it off again.
 */
using UnityEngine;

public class PhysToggleTrigger : MonoBehaviour {

	[Header("Вкл/выкл")]
	public bool active = false;
	[NotNull, Header("Объект для управления")]
	public GameObject controlObject;

	void OnTriggerEnter (Collider other)
	{
		if (other.transform.tag == "Player" && active == false) {
			active = true;
			controlObject.GetComponent<PhysMovingPlatform> ().active = active;
		}
	}

}
