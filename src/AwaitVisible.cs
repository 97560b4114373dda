/*
 * Advances once the visibility system says the player can see the named persistent object. A
 * missing object, or one whose Visible is null, keeps the node waiting.
 */
using UnityEngine;

public class AwaitVisible : MissionNode
{
    public string persistentId;

    public override void UpdateNode()
    {
        base.UpdateNode();
        PersistentObject persistent = GameWorld.GetPersistent(persistentId);
        if (persistent != null && persistent.Visible != null && VisibilityManager.CanPlayerSee(persistent.Visible))
        {
            MoveNext();
        }
    }
}
