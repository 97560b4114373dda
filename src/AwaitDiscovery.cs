/// <summary>
/// This node will wait until a discovery has been marked and then complete,
/// allowing for other events to parallel or chain after the discovery.
/// </summary>
public class AwaitDiscovery : MissionNode
{
    public Discovery discovery;

    public override void UpdateNode()
    {
        base.UpdateNode();
        // Advances on the first update after the discovery is marked.
        if (DiscoveryManager.HasPlayerDiscovered(discovery))
        {
            MoveNext();
        }
    }
}
