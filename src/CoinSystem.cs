/*
 * Spins and bobs every registered coin in step, the same way ChestSystem moves chests, starting
 * from a -90 degree x rotation and turning about the forward axis.
 */
using Assets.GetOverIt.Framework.Systems;
using UnityEngine;

public class CoinSystem : MonoSystem<Coin>
{
    private Quaternion m_deltaRotation;
    private Quaternion m_rotation;
    private Vector3 m_position;

    [Header("Rotate")]
    public Vector3 startRotation = new Vector3(-90f, 0f, 0f);
    public Vector3 rotationAxis = Vector3.forward;
    public float rotationSpeed = 180f;

    [Header("Move")]
    public float moveSpeed = 1f;
    public Vector3 moveOffset = Vector3.up * 0.2f;

    void Start()
    {
        this.m_rotation = Quaternion.Euler(this.startRotation);
        this.m_deltaRotation = Quaternion.AngleAxis(this.rotationSpeed, this.rotationAxis);

        foreach (var coin in this.components)
        {
            // Start positions are taken once, here; each coin bobs around the body position it had
            // at that moment.
            coin.moveOrigin = coin.body.position;
        }
    }

    void Update()
    {
        this.m_rotation = this.m_rotation * Quaternion.Slerp(Quaternion.identity, m_deltaRotation, Time.smoothDeltaTime);

        this.m_position = (Mathf.Sin(Time.time * moveSpeed) * moveOffset);
        
        foreach (var coin in this.components)
        {
            // Picked coins stay in the list until the object is actually destroyed, so the flag is
            // used to skip them.
            if (coin.destroyed)
            {
                continue;
            }

            coin.body.MoveRotation(this.m_rotation);
            coin.body.MovePosition(coin.moveOrigin + this.m_position);
        }
    }
}
