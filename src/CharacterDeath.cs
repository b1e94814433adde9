/*
 * Turns the character into a ragdoll on death and restores it on respawn. ActiveDeath switches off
 * IK, animation and the hammer controller, drops a free copy of the hammer, hands the bone
 * rigidbodies to physics and reports to GameControl. DeactiveDeath undoes these steps and moves
 * the character and camera to spawnPoint. Start creates spawnPoint and moves it to each newly
 * saved checkpoint. characterIsDeath stops ActiveDeath from running twice before the next
 * DeactiveDeath.
 */
using UnityEngine;
using RootMotion.FinalIK;

public class CharacterDeath : MonoBehaviour
{
    public GameControl m_gameControl;
    public CharacterControl characterControl;

    [Header("IK")]
    public GameObject character_IK;

    [Header("Hammer")]
    public HammerController hammerController;
    public HammerGO hammerGO;

    [Header("Ragdoll bones")]
    public Rigidbody spine;
    public Rigidbody armL;
    public Rigidbody elbowL;
    public Rigidbody handL;
    public Rigidbody armR;
    public Rigidbody elbowR;
    public Rigidbody handR;
    public Rigidbody head;

    [Header("Ragdoll collider")]
    public Collider armL_C;
    public Collider elbowL_C;
    public Collider handL_C;
    public Collider armR_C;
    public Collider elbowR_C;
    public Collider handR_C;
    public Collider head_C;

    [Header("Adding parameters")]
    public Camera cam;
    /// <summary>
    /// The dropped hammer copy, destroyed again in DeactiveDeath.
    /// </summary>
    GameObject hammerFake;
    [HideInInspector]
    public Transform spawnPoint;
    [HideInInspector]
    public bool characterIsDeath;
    [HideInInspector]
    public GameObject effectTrap;

    void Start()
    {
        if (m_gameControl == null)
        {
            m_gameControl = FindObjectOfType<GameControl>();
        }
        // The character respawns where it starts, then at the last checkpoint saved.
        spawnPoint = new GameObject("SpawnPoint").transform;
        spawnPoint.position = transform.position;
        // For an id with no checkpoint the lookup returns null, and the spawn point keeps its
        // current position.
        m_gameControl.checkpointSaved += id => spawnPoint.position = m_gameControl.m_checkpoints.GetCheckpointPositionByID(id) ?? spawnPoint.position;
    }

    public void ActiveDeath()
    {
        if (!characterIsDeath)
        {
            characterIsDeath = true;
            Debug.Log("Character death");
            foreach (var item in character_IK.GetComponents<LookAtIK>())
            {
                item.enabled = false;
            }
            character_IK.GetComponent<FullBodyBipedIK>().enabled = false;
            character_IK.GetComponent<Animator>().enabled = false;
            hammerController.enabled = false;

            // The copy takes the hammer's current pose and is unparented so it falls on its own.
            // The original is hidden and its collider is turned off.
            var hammer = Instantiate(hammerGO);
            hammer.transform.position = hammerController.transform.position;
            hammer.transform.localScale = hammerController.transform.localScale;
            hammer.transform.rotation = hammerController.transform.rotation;
            hammer.transform.SetParent(null);
            hammerGO.gameObject.SetActive(false);
            hammer.SetFree();
            this.hammerController.hammerCollider.enabled = false;

            hammerFake = hammer.gameObject;

            // Non-kinematic bones with their colliders on let physics drive the body, and the main
            // collider is turned off so only the bone colliders act.
            RagdollKinematic(false);
            RagdollColliders(true);
            GetComponent<Collider>().enabled = false;

            m_gameControl.OnDead();

            if (effectTrap != null)
            {
                effectTrap.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Unlike ActiveDeath, this method does not check characterIsDeath.
    /// </summary>
    public void DeactiveDeath()
    {
        Debug.Log("Deactivate death");
        characterIsDeath = false;
        foreach (var item in character_IK.GetComponents<LookAtIK>())
        {
            item.enabled = true;
        }
        character_IK.GetComponent<FullBodyBipedIK>().enabled = true;
        character_IK.GetComponent<Animator>().enabled = true;

        Destroy(hammerFake);
        hammerController.enabled = true;
        hammerGO.gameObject.SetActive(true);

        hammerController.delay = true;

        // Kinematic bones follow the animator again. The bone colliders go off and the main
        // collider comes back before the move to the spawn point.
        RagdollKinematic(true);
        RagdollColliders(false);
        GetComponent<Collider>().enabled = true;
        ReburdCharacter();

        if (effectTrap != null)
        {
            effectTrap.SetActive(false);
        }
    }
    public void ReburdCharacter()
    {
        transform.position = spawnPoint.position;
        // The camera keeps its own z and takes only the spawn point's x and y.
        cam.transform.position = new Vector3(spawnPoint.position.x, spawnPoint.position.y, cam.transform.position.z);
    }

    /// <summary>
    /// Spine, arms, elbows, hands and head share one kinematic setting; false hands them to
    /// physics.
    /// </summary>
    void RagdollKinematic(bool active)
    {
        spine.isKinematic = active;
        armL.isKinematic = active;
        elbowL.isKinematic = active;
        handL.isKinematic = active;
        armR.isKinematic = active;
        elbowR.isKinematic = active;
        handR.isKinematic = active;
        head.isKinematic = active;
    }

    void RagdollColliders(bool active)
    {
        armL_C.enabled = active;
        elbowL_C.enabled = active;
        handL_C.enabled = active;
        armR_C.enabled = active;
        elbowR_C.enabled = active;
        handR_C.enabled = active;
        head_C.enabled = active;
    }
}
