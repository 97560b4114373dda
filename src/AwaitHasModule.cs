using UnityEngine;

/// <summary>
/// This node can pause a mission until a ship has a module of a certain type.
/// </summary>
public class AwaitHasModule : MissionNode
{
    public ShipModule moduleType;

    /// <summary>
    /// Compares module names, so any module with the same name as moduleType counts. Only checked
    /// in game.
    /// </summary>
    public override void UpdateNode()
    {
        base.UpdateNode();
        if (GameManager.Context != GameManager.GameContext.IN_GAME)
        {
            return;
        }
        if (Player.PlayerShip != null)
        {
            foreach (ShipModule current in Player.PlayerShip.Modules)
            {
                if (current.name == moduleType.name)
                {
                    MoveNext();
                }
            }
        }
    }
}
