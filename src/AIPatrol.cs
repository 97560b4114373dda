/*
 * Each update looks up the ship and destination by id; once both resolve, the ship's AI is told to
 * patrol there and the node advances.
 */
using UnityEngine;

/// <summary>
/// Instruct AI controller to patrol to a new object.
/// </summary>
public class AIPatrol : MissionNode
{
    public string shipId;
    public string destinationId;

    public override void UpdateNode()
    {
        base.UpdateNode();
        // A persistent that is not a Ship becomes null here, so the node keeps waiting.
        Ship persistent = GameWorld.GetPersistent(shipId) as Ship;
        PersistentObject destination = GameWorld.GetPersistent(destinationId);

        if (persistent != null && destination != null)
        {
            var ai = persistent.GetComponent<ShipAI>();
            ai.Patrol(destination);
            MoveNext();
        }
    }
}
