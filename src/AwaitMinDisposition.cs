using UnityEngine;

/// <summary>
/// Halts the mission until one team has a certain level of disposition towards the player.
/// Typically this is to wait until a faction likes a player enough to offer certain missions.
/// </summary>
public class AwaitMinDisposition : MissionNode
{
    public TeamId teamId;
    public float minDisposition;

    /// <summary>
    /// Advances once this team's disposition towards the player reaches minDisposition.
    /// </summary>
    public override void SlowUpdate()
    {
        base.SlowUpdate();

        var disposition = TeamManager.GetDisposition(teamId, TeamId.PLAYER);
        if (disposition >= minDisposition)
        {
            MoveNext();
        }
    }
}
