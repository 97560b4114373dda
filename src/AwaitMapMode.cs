/// <summary>
/// This node waits until the player has the map in one state or another.
/// </summary>
public class AwaitMapMode : MissionNode
{
    public bool mapShowing;

    /// <summary>
    /// Waits for the map to match mapShowing; if it already does, advances on the first update
    /// outside a transition.
    /// </summary>
    public override void UpdateNode()
    {
        base.UpdateNode();

        if (GameManager.Transition != null)
        {
            return; // Ignore while transitioning to another scene
        }

        if (mapShowing)
        {
            // Wait for map to turn on
            if (MapManager.IsMapMode)
            {
                MoveNext();
            }
        }
        else
        {
            // Wait for map to turn off
            if (!MapManager.IsMapMode)
            {
                MoveNext();
            }
        }
    }
}
