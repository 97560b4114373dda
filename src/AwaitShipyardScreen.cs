/// <summary>
/// This node can pause the mission until the shipyard screen is selected at a station.
/// </summary>
public class AwaitShipyardScreen : MissionNode
{
    /// <summary>
    /// Assumes the UI manager and station screen exist; advances when the shipyard area is current.
    /// </summary>
    public override void UpdateNode()
    {
        base.UpdateNode();
        if (Manager<GameUIManager>.Instance.stationScreen.CurrentArea ==
            Manager<GameUIManager>.Instance.stationScreen.shipyard)
        {
            MoveNext();
        }
    }
}
