/// <summary>
/// A secondary weapon system of the player's ship, cycled and fired by InputController.
/// </summary>
public interface ISecondaryWeapon
{
    string WeaponName { get; }
    /// <summary>
    /// Whether the ship has any module of this weapon.
    /// </summary>
    bool ShipHas { get; }
    bool Firing { get; set; }
    ISecondaryTarget Target { get; set; }
    bool ValidSelection(ISecondaryTarget candidate);
}
