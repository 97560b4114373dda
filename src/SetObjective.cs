using UnityEngine;

/// <summary>
/// Sets the object with the given misison persistent id as an objective
/// </summary>
public class SetObjective : MissionNode
{
    /// <summary>
    /// The id from the PersistentObject's MissionId property
    /// </summary>
    public string persistentId;

    public override void UpdateNode()
    {
        base.UpdateNode();

        // The flag is keyed by persistent id, not by a loaded object, so the id does not need to
        // resolve right now.
        GameWorld.SetPersistentFlag(persistentId, "OBJECTIVE", true);

        MoveNext();
    }
}
