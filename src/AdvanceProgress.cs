/// <summary>
/// When used with the AwaitProgress mission nodes, this mission node is used to
/// cause the progress to go up once per invocation per mission.
/// </summary>
public class AdvanceProgress : MissionNode
{
    /// <summary>
    /// Increments the mission's "progress" value by one per pass; AwaitProgress reads the same key.
    /// </summary>
    public override void UpdateNode()
    {
        base.UpdateNode();
        int progress = Mission.GetValue("progress");
        progress++;
        Mission.SetValue("progress", progress);
        MoveNext();
    }
}
