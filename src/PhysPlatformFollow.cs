/*
 * Carries the character along with a platform. While a Player- or Hammer-tagged collider is inside
 * the trigger, the character is parented to the platform. It is unparented once neither flag is
 * set. If no character is assigned, Start takes the first CharacterControl in the scene.
 */
using UnityEngine;

public class PhysPlatformFollow : MonoBehaviour {


    public GameObject character;

    /// <summary>
    /// These are plain flags, not counts. One exit of a tagged collider clears its flag even if
    /// another collider with that tag is still inside.
    /// </summary>
    public bool playerStay = false;
    public bool hammerStay = false;

    void Start()
    {
        if (character == null)
        {
            var characterControl = GameObject.FindObjectOfType<CharacterControl> ();
            character = characterControl.gameObject;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.transform.tag == "Player")
        {
            playerStay = true;
        }
        else
        {

            if (other.transform.tag == "Hammer")
            {
                hammerStay = true;
            }

        }

        if (hammerStay || playerStay) {
            character.transform.parent = this.transform;
        }

    }

    void OnTriggerExit(Collider other)
    {
        if (other.transform.tag == "Player")
        {
            playerStay = false;
        }
        else 
        {

            if (other.transform.tag == "Hammer")
            {
                hammerStay = false;
            }

        }

        if (hammerStay == false && playerStay == false) {
            character.transform.parent = null;
        }

    }

}
