/*
 * Moves all registered chests in step. They share one rotation that turns rotationSpeed degrees
 * per second about rotationAxis, and one sine offset along moveOffset around each chest's start
 * position. UnlockById hides a chest by id.
 */
using Assets.GetOverIt.Framework.Systems;
using UnityEngine;

public class ChestSystem : MonoSystem<Chest>
{
    private Quaternion m_deltaRotation;
    private Quaternion m_rotation;
    private Vector3 m_position;

    [Header("Rotate")]
    public Vector3 startRotation = new Vector3(0f, 0f, 0f);
    public Vector3 rotationAxis = Vector3.up;
    public float rotationSpeed = 180f;

    [Header("Move")]
    public float moveSpeed = 1f;
    public Vector3 moveOffset = Vector3.up * 0.2f;

    void Start()
    {
        m_rotation = Quaternion.Euler(this.startRotation);
        // The delta is one full second's turn; Update applies a fraction of it each frame.
        m_deltaRotation = Quaternion.AngleAxis(this.rotationSpeed, this.rotationAxis);
        
        foreach (var chest in components)
        {
            chest.moveOrigin = chest.body.position;
        }
    }

    void Update()
    {
        // Slerp from identity by the frame time gives that fraction. At 180 degrees per second and
        // 0.02 s, that is about 3.6 degrees.
        m_rotation = m_rotation * Quaternion.Slerp(Quaternion.identity, m_deltaRotation, Time.smoothDeltaTime);

        // The offset swings between -moveOffset and +moveOffset; at moveSpeed 1, one cycle takes
        // about 6.3 seconds.
        m_position = (Mathf.Sin(Time.time * moveSpeed) * moveOffset);
        
        foreach (var chest in components)
        {
            if (!chest.rotate)
            {
                continue;
            }

            chest.body.MoveRotation(m_rotation);
            chest.body.MovePosition(chest.moveOrigin + m_position);
        }
    }

    public void UnlockById(int id)
    {
       foreach (var chest in this.components)
       {
            if (chest.id != id)
            {
                continue;
            }
            
            // Only the first chest with the id is handled, since the loop returns after it.
            if (chest.cheastType == Chest.CheastMode.Urn)
                {
                    Debug.LogError("Urns not implemented");
                }
                else
                {
                    chest.Deactivate();
                    
                    Debug.LogFormat(chest, "Unlock chest {0}", chest.name);
                }
            
            return;
       }

       Debug.LogWarningFormat("Chest with id={0} not exist!", id);
    }
}
