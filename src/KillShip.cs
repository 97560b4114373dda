/*
 * Kills the target ship by killing its bridge's health. If no ship has that id it logs a warning,
 * and it advances either way.
 */
using UnityEngine;

public class KillShip : MissionNode
{
    public string targetId;

    public override void UpdateNode()
    {
        base.UpdateNode();
        Ship target = GameWorld.GetPersistent(targetId) as Ship;
        if (target == null)
        {
            Debug.LogWarning("No such ship: " + targetId);
        }
        else
        {
            target.Bridge.Health.Kill();
        }
        MoveNext();
    }
}
