/*
 * Jump pad: while active, a Player-tagged body entering the trigger gets one upward push of
 * forceJump × 10000. The particle system plays or stops to mirror the active flag.
 */
using UnityEngine;

public class PhysJumper : MonoBehaviour {

    [Header("Вкл/выкл")]
    public bool active = false;
    [Header("Система частиц")]
    public ParticleSystem particles;

    // Params settings
    [Range(10, 100), Header("Сила импульса")]
    public float forceJump = 30;

    // Bufer services
    private bool prewActive = false;

	// Use this for initialization
	void Start () {

        prewActive = active;
        OnOff();
	}

    private void OnTriggerEnter(Collider col)
    {
        if (col.transform.tag == "Player" && active)
            col.transform.GetComponent<Rigidbody>().AddForce(Vector3.up * forceJump * 10000f);
    }

    // Update is called once per frame
    void Update () {

        // Particles are only started or stopped when active changes, not on every frame.
        if (active != prewActive)
        {
            prewActive = active;
            OnOff ();
        }
    }

    void OnOff()
    {
        if (active)
            particles.Play();
        else
            particles.Stop();
    }


}
