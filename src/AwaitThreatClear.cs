/*
 * Advances once the player is within range of the named persistent object and not in combat. While
 * no object has that id, the node keeps waiting.
 */
using UnityEngine;

public class AwaitThreatClear : MissionNode
{
    public string persistentId;
    public float range = 50.0f;

    public override void UpdateNode()
    {
        base.UpdateNode();
        PersistentObject persistent = GameWorld.GetPersistent(persistentId);
        if (persistent != null && Vector3.Distance(Player.PlayerPosition, persistent.Position) < range && !Player.InCombat)
        {
            MoveNext();
        }
    }
}
