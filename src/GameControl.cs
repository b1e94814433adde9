/*
 * Acts as the level's central hub. It keeps a pause bitmask and a play timer, and forwards
 * commands to the character, checkpoint and chest systems. It also turns game happenings (coins,
 * doors, chests, queries, death, saved checkpoints) into C# events for listeners. Callers raise a
 * happening by calling the matching public method. Each method checks for subscribers first, so
 * raising one with no listeners does nothing. The timer only advances while no pause bit is set.
 */
using System;
using UnityEngine;

public class GameControl : MonoBehaviour {

    /// <summary>
    /// The bits combine, so several reasons can pause the game at once, and it counts as paused
    /// while any bit remains. Example: setting Gameplay then Chest gives 3, and clearing Gameplay
    /// leaves 2, still paused.
    /// </summary>
    [Flags] public enum PauseMask { Gameplay = 1, Chest = 2, Query = 4, Death = 8 }

    public delegate void CoinsAdded(int coins, Vector3 position);
    public delegate void CheckpointSaved(int id);
    public delegate void DoorOpened();
    public delegate void ChestOpened(int id, Chest.CheastMode type);
    public delegate void ChestClosed(int id, Chest.CheastMode type);
    public delegate void QueryOpened(int id);
    public delegate void QueryClosed(int id);
    public delegate void CharacterDead();

    public event CoinsAdded coinsAdded;
    public event CheckpointSaved checkpointSaved;
    public event DoorOpened doorOpened;
    public event ChestOpened chestOpened;
    public event ChestClosed chestClosed;
    public event QueryOpened queryOpened;
    public event QueryClosed queryClosed;
    public event CharacterDead characterDead;

    [Space(10)]
    [NotNull] public CharacterControl m_characterControl;
    [NotNull] public CheckpointSystem m_checkpoints;
    [NotNull] public ChestSystem m_chestSystem;

    private PauseMask m_pauseMask;
    /// <summary>
    /// Seconds accumulated by UpdateTimer from unscaled frame time, so Time.timeScale does not
    /// affect it.
    /// </summary>
    private float m_timeSeconds;

    public float time { get { return m_timeSeconds; } }

    // Use this for initialization
    void Start () {	}
	
	// Update is called once per frame
	void Update () {
        UpdateTimer();
    }

    void UpdateTimer()
    {
        if (IsPaused()) return;
        m_timeSeconds += Time.unscaledDeltaTime;
    }

    public bool IsPaused()
    {
        return m_pauseMask != 0;
    }

    public bool IsPaused(PauseMask mask)
    {
        return (m_pauseMask & mask) != 0;
    }

    /// <summary>
    /// Only the Gameplay bit touches the character controller. Clearing that bit reactivates the
    /// controller even if other bits still keep the game paused.
    /// </summary>
    public void SetPaused(PauseMask mask, bool paused)
    {
        if (paused)
            m_pauseMask |= mask;
        else
            m_pauseMask = m_pauseMask & ~mask;

        if ((mask & PauseMask.Gameplay) != 0)
        {
            if (paused)
                m_characterControl.DeactivateController();
            else
                m_characterControl.ActivateController();
        }
    }
    
    public void SetCharacterProfile(CharacterProfile characterProfile)
    {
        m_characterControl.SetProfile(characterProfile);
    }

    public void SetCheckPoint(int id)
    {
        // Earlier checkpoints are deactivated before the teleport. If the position lookup returns
        // null, the character stays where it is, but the deactivation has already happened.
        m_checkpoints.DeactivateBefore(id);

        Vector3? newPosition = m_checkpoints.GetCheckpointPositionByID(id);
        if (newPosition != null)
        {
            m_characterControl.TeleportTo((Vector3)newPosition);
        }
    }

    public void UnlockChest(int chestId)
    {
        m_chestSystem.UnlockById(chestId);
    }

    public void OpenDoor()
    {
        if (doorOpened != null)
            doorOpened();
    }

    public void AddCoin(int count, Vector3 atWorldPosotion)
    {
        if (coinsAdded != null)
        {
            // The conversion to screen space goes through the hammer's camera and runs only when
            // someone listens, so listeners receive pixel coordinates rather than world ones.
            Vector3 screenPosition = m_characterControl.m_hammer.mainCamera.WorldToScreenPoint(atWorldPosotion);
            coinsAdded(count, screenPosition);
        }
    }

    public void OpenChest(int id, Chest.CheastMode type)
    {
        if (chestOpened != null)
            chestOpened(id, type);
    }

    public void CloseChest(int id, Chest.CheastMode type)
    {
        if (chestClosed != null)
            chestClosed(id, type);        
    }

    public void OpenQuery(int id)
    {
        if (queryOpened != null)
            queryOpened(id);
    }

    public void CloseQuery(int id)
    {
        if (queryClosed != null)
            queryClosed(id);
    }

    public void OnDead()
    {
        if (characterDead != null)
            characterDead();
    }

    public void Relive()
    {
        // Searches the scene for a CharacterDeath on each call and calls DeactiveDeath on it, so
        // the scene must contain one.
        GameObject.FindObjectOfType<CharacterDeath>().DeactiveDeath();
    }


    public void SaveCheckpoint(int id)
    {
        // Unlike SetCheckPoint, saving only deactivates earlier checkpoints and announces the id;
        // the character is not moved.
        m_checkpoints.DeactivateBefore(id);

        if(checkpointSaved!=null)
            checkpointSaved(id);
    }
}
