/*
 * Opens the door through GameControl when the player first enters; turning the collider off stops
 * later triggers.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public sealed class Door : MonoBehaviour
{
	[NotNull]
	public GameControl m_gameControl;

	private void OnTriggerEnter(Collider other)
	{
		if (!other.CompareTag("Player"))
		{
			return;
		}

		this.enabled = false;
		
		m_gameControl.OpenDoor();
		
		this.GetComponent<Collider>().enabled = false;
	}
}
