/// <summary>
/// This node can pause the mission until the research screen is selected at a station.
/// </summary>
public class AwaitResearchScreen : MissionNode
{
    /// <summary>
    /// Assumes the UI manager and station screen exist; advances when the research area is current.
    /// </summary>
    public override void UpdateNode()
    {
        base.UpdateNode();
        if (Manager<GameUIManager>.Instance.stationScreen.CurrentArea ==
            Manager<GameUIManager>.Instance.stationScreen.research)
        {
            MoveNext();
        }
    }
}
