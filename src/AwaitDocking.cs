/// <summary>
/// This mission node waits until the player has docked at a station.
/// </summary>
public class AwaitDocking : MissionNode
{
    public override void UpdateNode()
    {
        base.UpdateNode();
        // Advances whenever the game context is STATION, including if already docked on entry.
        if (GameManager.Context == GameManager.GameContext.STATION)
        {
            MoveNext();
        }
    }
}
