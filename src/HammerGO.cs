/*
 * Turns the hammer loose. It shows the stick, hides both hands and adds a Rigidbody with Z
 * position and X/Y rotation frozen, so the hammer moves in the XY plane and spins only about Z.
 */
using UnityEngine;

public class HammerGO : MonoBehaviour {

    public GameObject hammerPalka;
    public GameObject handL;
    public GameObject handR;

    public void SetFree()
    {
        hammerPalka.SetActive(true);
        handL.SetActive(false);
        handR.SetActive(false);
        this.gameObject.AddComponent<Rigidbody>();
        this.gameObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionZ |
            RigidbodyConstraints.FreezeRotationX |
            RigidbodyConstraints.FreezeRotationY;
    }
}
