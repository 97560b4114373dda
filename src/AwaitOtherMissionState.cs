/// <summary>
/// This mission will wait until another mission reaches a state before moving on.
/// </summary>
public class AwaitOtherMissionState : MissionNode
{
    public MissionGraph targetMission;

    public MissionGraph.State targetState;

    /// <summary>
    /// Waits for targetMission to reach targetState; a null target will throw.
    /// </summary>
    public override void UpdateNode()
    {
        base.UpdateNode();
        if (targetMission.CurrentState == targetState)
        {
            MoveNext();
        }
    }
}
