/// <summary>
/// This mission node pauses until the mission state reaches a particular value.
/// </summary>
public class AwaitProgress : MissionNode
{
    public float minProgress;

    public override void UpdateNode()
    {
        base.UpdateNode();
        // Reads the same "progress" value AdvanceProgress increments; advances once it reaches
        // minProgress.
        if (Mission.GetValue("progress") >= minProgress)
        {
            MoveNext();
        }
    }

    public void ForceSkip()
    {
        MoveNext();
    }
}
