/*
 * Inverse visibility switch: when active is true the controlled object is hidden, and when false
 * it is shown. Start applies the initial state, and Update reapplies it only when the flag
 * changes, so other scripts just set active.
 */
using UnityEngine;

public class PhysHidden : MonoBehaviour {

    [Header("Вкл/выкл")]
    public bool active = false;
    [Header("Объект который скрываем/показываем")]
    public GameObject controlObject;

    private bool prewActive = false;

	// Use this for initialization
	void Start () {

        prewActive = active;
        OnOff ();
	}
	
	// Update is called once per frame
	void Update () {

        if (active != prewActive)
        {
            prewActive = active;
            OnOff();
        }
    }

    private void OnOff()
    {
        controlObject.SetActive(!active);
    }



}
