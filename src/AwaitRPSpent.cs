/// <summary>
/// Asynchronous trigger that reacts to the amount of research points spent by the
/// player to date.
/// </summary>
public class AwaitRPSpent : MissionNode
{
    public int researchPoints;

    /// <summary>
    /// Sums research points of every player technology each slow tick; advances once the total
    /// reaches researchPoints.
    /// </summary>
    public override void SlowUpdate()
    {
        base.SlowUpdate();

        int spent = 0;
        foreach (var tech in TechnologyManager.GetTeamTechnologies(TeamId.PLAYER))
        {
            spent += tech.researchPoints;
        }

        if (spent >= researchPoints)
        {
            MoveNext();
        }
    }
}
