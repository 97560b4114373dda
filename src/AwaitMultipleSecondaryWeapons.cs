/// <summary>
/// This node can pause a mission until the player ship has more than one secondary
/// weapon system.
/// </summary>
public class AwaitMultipleSecondaryWeapons : MissionNode
{
    private int secondaryCount = 0;

    /// <summary>
    /// Advances once the last slow tick counted two or more secondary weapons the ship has.
    /// </summary>
    public override void UpdateNode()
    {
        base.UpdateNode();
        if (secondaryCount > 1)
        {
            MoveNext();
        }
    }

    public override void SlowUpdate()
    {
        base.SlowUpdate();
        if (Player.PlayerShip == null) { return; }
        secondaryCount = 0;
        foreach (var weapon in Player.PlayerShip.GetComponents<ISecondaryWeapon>())
        {
            if (weapon.ShipHas)
            {
                secondaryCount++;
            }
        }
    }
}
