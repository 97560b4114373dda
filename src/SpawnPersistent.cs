using UnityEngine;

/// <summary>
/// Spawns a persistent on top of a target persistent
/// </summary>
public class SpawnPersistent : MissionNode
{
    /// <summary>
    /// The target id to spawn the persistent. This id will be set on load to the instantiated id.
    /// </summary>
    public string targetId;

    /// <summary>
    /// The persistent object that should be spawned
    /// </summary>
    public PersistentObject persistentPrefab;

    /// <summary>
    /// Id to set on the persistent for future reference
    /// </summary>
    public string assignId;

    /// <summary>
    /// An offset to add on top of the target's position
    /// </summary>
    public Vector3 offset;

    public override void UpdateNode()
    {
        base.UpdateNode();

        PersistentObject destination = GameWorld.GetPersistent(targetId);

        if (destination != null)
        {
            // The target's position plus the offset is set as a local position, so it is read in
            // the sector's space.
            Vector3 sectorPos = destination.Position + offset;

            // The spawn goes into the target's sector under assignId, so later nodes can find it
            // by that id.
            PersistentObject spawned = GameWorld.SpawnPersistent(persistentPrefab.name, destination.Sector, assignId);
            spawned.transform.localPosition = sectorPos;
        }
        else
        {
            Debug.LogWarning("Did not find persistent '" + targetId + "'");
        }

        // The node moves on even when the target is missing, so a missing target only logs a
        // warning.
        MoveNext();
    }
}
