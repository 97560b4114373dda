/*
 * Records the discovery for the player only if it is not already known, so a repeat adds nothing,
 * then advances.
 */
using UnityEngine;

public class Discover : MissionNode
{
    public Discovery discovery;

    public override void UpdateNode()
    {
        base.UpdateNode();
        if (!DiscoveryManager.HasPlayerDiscovered(discovery))
        {
            DiscoveryManager.PlayerDiscovered(discovery);
        }
        MoveNext();
    }
}
