/*
 * Works on the enabled checkpoints registered for the Checkpoint type: it hides checkpoints up to
 * a given id and looks up a checkpoint's spawn position.
 */
using Assets.GetOverIt.Framework.Systems;
using UnityEngine;

public class CheckpointSystem : MonoSystem<Checkpoint>
{
    public void DeactivateBefore(int id)
    {
        foreach (var checkpoint in this.components)
        {
            // The comparison is inclusive, so the checkpoint with the given id is hidden too.
            if (checkpoint.idCheckpoint <= id)
            {
                checkpoint.Deactivate();
            }
        }
    }
    
    public Vector3? GetCheckpointPositionByID(int id)
    {
        Checkpoint component = this.components.Find(o => o.idCheckpoint == id);
        
        if(component == null)
        {
            Debug.LogErrorFormat("Checkpoint with id={0} not exists", id);
            
            return null;
        }

        return component.GetSpawnPosition();
    }
}
