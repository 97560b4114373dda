using UnityEngine;

/// <summary>
/// This mission node waits until a particular gateway has been activated.
/// </summary>
public class AwaitGatewayActive : MissionNode
{
    public string gatewayId;

    public override void UpdateNode()
    {
        base.UpdateNode();
        var gateway = GameWorld.GetPersistent(gatewayId);
        // Assumes the persistent object is a WarpNexus; any other type will throw on the cast.
        if (gateway != null && ((WarpNexus)gateway).active)
        {
            MoveNext();
        }
    }
}
