/*
 * Clears the OBJECTIVE flag on the named persistent object and advances at once.
 */
using UnityEngine;

public class ClearObjective : MissionNode
{
    public string persistentId;

    public override void UpdateNode()
    {
        base.UpdateNode();
        GameWorld.SetPersistentFlag(persistentId, "OBJECTIVE", false);
        MoveNext();
    }
}
