/*
 * A trigger that reports the player entering and leaving to GameControl, with the chest's id and
 * type; urns ignore both events. ChestSystem animates chests through body and moveOrigin and hides
 * unlocked ones through Deactivate.
 */
using Assets.GetOverIt.Framework.Systems;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Collider), typeof(Rigidbody))]
public class Chest : MonoComponent<Chest>
{
    public CheastMode cheastType;
    [Space(15)]
    public GameControl gameControl;
    public Rigidbody body;
    public int id;

    public GameObject m_root;

    public UnityEvent onPicked;
    [HideInInspector]
    public Vector3 moveOrigin;

    public bool rotate = true;

    void OnTriggerEnter(Collider other)
    {
        if (cheastType == CheastMode.Urn)
        {
            return;
        }

        if (!other.CompareTag("Player"))
        {
            return;
        }

        // This runs on every player entry, and onPicked fires after GameControl has been told.
        gameControl.OpenChest(id, cheastType);

        if(onPicked != null)
        {
            onPicked.Invoke();
        }


    }

    void OnTriggerExit(Collider other)
    {
        if (cheastType == CheastMode.Urn)
        {
            return;
        }

        if (!other.CompareTag("Player"))
        {
            return;
        }

        gameControl.CloseChest(id, cheastType);
    }

    public void Deactivate()
    {
        m_root.SetActive(false);
    }

    /// <summary>
    /// Urns get no trigger reports here, and ChestSystem only logs an error when asked to unlock
    /// one.
    /// </summary>
    public enum CheastMode
    {
        Wooden,
        Golden,
        Urn
    }
}
