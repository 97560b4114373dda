/// <summary>
/// This mission node awaits the player to jump on another jump nexus and continue a mission.
/// </summary>
public class AwaitNexusJump : MissionNode
{
    /// <summary>
    /// The first warp nexus event of any kind advances the node.
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();
        GameEventManager.WarpNexusEvent += OnJump;
    }

    void OnJump(object sender, WarpNexusEventArgs warpNexusEventArgs)
    {
        // Unregister the handler
        GameEventManager.WarpNexusEvent -= OnJump;
        MoveNext();
    }
}
