using UnityEngine;

/// <summary>
/// This mission node waits until the player is farther than a minimum distance
/// from a target object.
/// </summary>
public class AwaitDistanceFrom : MissionNode
{
    public string targetId;
    public float minDistance;

    /// <summary>
    /// Waits while the target does not exist; advances once the player is strictly farther than
    /// minDistance.
    /// </summary>
    public override void SlowUpdate()
    {
        base.SlowUpdate();
        PersistentObject target = GameWorld.GetPersistent(targetId);
        if (target != null)
        {
            float distance = Vector3.Distance(Player.PlayerPosition, target.Position);
            if (distance > minDistance)
            {
                MoveNext();
            }
        }
    }
}
