/*
 * Wind zone: while active, the fan model spins each frame and pushes any Player-tagged body inside
 * the trigger along the chosen direction. The strength is windStrength scaled by softStrength,
 * sampled at a 0..1 factor. The factor is 1 on the edge the wind blows from and 0 on the far edge.
 */
using UnityEngine;

public class PhysFan : MonoBehaviour {

    public enum DirectionType
    {
        Up,
        Down,
        Right,
        Left
    };

    [Header("Вкл/выкл")]
    public bool active = false;
    [Header("В какую сторону дует ветор?")]
    public DirectionType directionWind;
    [Header("Сила угасания ветра от расстояния")]
    public AnimationCurve softStrength;
    [Header("Пропеллер")]
    public GameObject fan;

    public float windStrength = 500;
    public float speedRotate = 5;

    private Vector3 m_Size, m_Min, m_Max;

    // Use this for initialization
    void Start () {

        var boxCollider = GetComponent<Collider> ();

        // Bounds are read once here, in world space, so the force gradient stays tied to where the
        // collider was at start.
        m_Size = boxCollider.bounds.size;

        m_Min = boxCollider.bounds.min;
        m_Max = boxCollider.bounds.max;
    }
	
	// Update is called once per frame
	void Update () {

        if (active)
        {
            // The rotation is applied per frame, not per second, so spin speed depends on frame
            // rate.
            fan.transform.Rotate (new Vector3 (0f, 1f * speedRotate, 0f));
        }
    }


    void OnTriggerStay(Collider other)
    {
        // OnTriggerStay runs every physics step and AddForce uses the default force mode, so the
        // push acts continuously while the player stays inside. The player object must carry a
        // Rigidbody.
        if (active && other.transform.tag == "Player")
        {
            switch (directionWind)
            {
                case DirectionType.Up:
                    {
                        var posCharY = other.transform.position.y;
                        var intervalY = m_Max.y - m_Min.y;
                        // Mirrors Left along y: the factor is 1 at the min-y edge, where the wind
                        // comes from, and 0 at the max-y edge.
                        var intervalDist = posCharY - m_Min.y;
                        var currentDistance = 1 - Mathf.Clamp01 (intervalDist / intervalY);

                        other.GetComponent<Rigidbody> ().AddForce (new Vector3 (0f, windStrength * softStrength.Evaluate (currentDistance), 0f));
                    }
                    break;
                case DirectionType.Left:
                    {
                        var posCharX = other.transform.position.x;
                        //от минимального до макcимального
                        var intervalX = m_Max.x - m_Min.x;
                        var intervalDist = m_Max.x - posCharX;
                        // Example: for a box from x = 0 to 10 with the player at x = 7.5, the
                        // distance from max is 2.5. That gives a ratio of 0.25, so the curve is
                        // sampled at 0.75.
                        var currentDistance = 1 - Mathf.Clamp01 (intervalDist / intervalX);

                        other.GetComponent<Rigidbody> ().AddForce (new Vector3 (-1 * (windStrength * softStrength.Evaluate (currentDistance)), 0f, 0f));
                    }
                    break;

            }
        }
    }

}
