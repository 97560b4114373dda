using UnityEngine;

/// <summary>
/// Finds a warp nexus given its target id and sets its active state
/// </summary>
public class SetWarpNexusActive : MissionNode
{
    /// <summary>
    /// The target id assinged to the warp nexus
    /// </summary>
    public string targetId;

    /// <summary>
    /// The active state to set
    /// </summary>
    public bool isActive;

    public override void UpdateNode()
    {
        base.UpdateNode();

        // If the target is missing or not a WarpNexus, the node does not move on. It tries again
        // on every update until the nexus exists.
        WarpNexus nexus = GameWorld.GetPersistent(targetId) as WarpNexus;

        if (nexus != null)
        {
            nexus.active = isActive;
            MoveNext();
        }
    }
}
