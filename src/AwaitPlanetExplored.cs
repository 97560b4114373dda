using UnityEngine;

/// <summary>
/// Mission waits until a particular planet is explored.
/// </summary>
public class AwaitPlanetExplored : MissionNode
{
    public string planetId;
    public override void UpdateNode()
    {
        base.UpdateNode();
        // Waits while the id does not name a Planet.
        var planet = GameWorld.GetPersistent(planetId) as Planet;
        if (planet != null && planet.PlanetInteractable.IsExplored)
        {
            MoveNext();
        }
    }
}
