using UnityEngine;

/// <summary>
/// Turns on or off ghost mode for the player
/// </summary>
public class SetGhostMode : MissionNode
{
    public bool ghostMode;

    public override void UpdateNode()
    {
        base.UpdateNode();

        // Sets a global player flag that stays after this node moves on, until another node
        // changes it.
        Player.GhostMode = this.ghostMode;

        MoveNext();
    }
}
