/*
 * Animates every Query in components together. All of them share one accumulated rotation and one
 * sine bob, so they turn and float in step.
 */
using UnityEngine;

public class QuerySystem : Assets.GetOverIt.Framework.Systems.MonoSystem<Query> {

    Quaternion m_deltaRotation;
    Quaternion m_rotation;
    Vector3 m_position;

    [Header("Rotate")]
    public Vector3 startRotation = new Vector3(0, 0, 0);
    public Vector3 rotationAxis = Vector3.up;
    public float rotationSpeed = 180;

    [Header("Move")]
    public float moveSpeed = 1;
    public Vector3 moveOffset = Vector3.up * 0.2f;

    void Start()
    {
        m_rotation = Quaternion.Euler(startRotation);
        // This is the rotation for one second; rotationSpeed is in degrees per second around
        // rotationAxis.
        m_deltaRotation = Quaternion.AngleAxis(rotationSpeed, rotationAxis);
        foreach (var item in components)
            item.moveOrigin = item.body.position;
    }

    /// <summary>
    /// Each frame adds the smoothDeltaTime fraction of the per-second turn; at 180°/s and 0.02 s
    /// that is 3.6°.
    /// </summary>
    void Update()
    {
        // Rotate
        m_rotation = m_rotation * Quaternion.Slerp(Quaternion.identity, m_deltaRotation, Time.smoothDeltaTime);
        // The bob swings between -moveOffset and +moveOffset around each item's start position,
        // which is ±0.2 up by default.
        m_position = Mathf.Sin(Time.time * moveSpeed) * moveOffset;

        // Move
        foreach (var item in components)
        {
            item.body.MoveRotation(m_rotation);
            item.body.MovePosition(item.moveOrigin + m_position);
        }
    }
}
