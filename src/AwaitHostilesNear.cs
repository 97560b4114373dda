using UnityEngine;

/// <summary>
/// This node pauses the mission until an enemy ship gets near the player.
/// </summary>
public class AwaitHostilesNear : MissionNode
{
    public float distance;

    /// <summary>
    /// Advances on a visible enemy closer than distance; the loop does not stop, so more than one
    /// match calls MoveNext again in the same update.
    /// </summary>
    public override void UpdateNode()
    {
        base.UpdateNode();

        foreach (var ship in GameWorld.ActiveShips)
        {
            if (ship != null && Player.Team.IsEnemy(ship.Owner) && VisibilityManager.CanPlayerSee(ship.Visible))
            {
                float vecDist = Vector3.Distance(Player.PlayerPosition, ship.Position);
                if (vecDist < distance)
                {
                    MoveNext();
                }
            }
        }
    }
}
