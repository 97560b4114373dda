using UnityEngine;

/// <summary>
/// This mission node waits until the player reaches a certain proximity to any
/// persistent object.
/// </summary>
public class AwaitProximity : MissionNode
{
    public string targetId;
    public float distance;

    /// <summary>
    /// Waits while the target is missing; advances once the player is strictly closer than
    /// distance.
    /// </summary>
    public override void UpdateNode()
    {
        base.UpdateNode();
        PersistentObject target = GameWorld.GetPersistent(targetId);
        if (target != null)
        {
            float currentDistance = Vector3.Distance(Player.PlayerPosition, target.Position);
            if (currentDistance < distance)
            {
                MoveNext();
            }
        }
    }
}
