using UnityEngine;

/// <summary>
/// Sensor rules: a ship sees a Visible within its detection range (Stat.DETECTION_RANGE) times the
/// Visible's visibility; the map shows objects that are not loaded by the visibility they last had.
/// </summary>
public static class VisibilityManager
{
    /// <summary>
    /// Whether the player ship's sensors see the object; false without a player ship.
    /// </summary>
    public static bool CanPlayerSee(Visible visible)
    {
        return CanShipSee(Player.PlayerShip, visible);
    }

    public static bool CanShipSee(Ship ship, Visible visible)
    {
        if (ship == null || visible == null || !visible.gameObject.activeInHierarchy)
        {
            return false;
        }

        if (visible.visibility <= 0f)
        {
            return false;
        }

        float range = ship.Stats.GetStatValue(Stat.DETECTION_RANGE) * visible.visibility;
        return (visible.transform.position - ship.Position).sqrMagnitude <= range * range;
    }

    /// <summary>
    /// Whether a map position (one unit per sector, as SuperCoordinates.MapCoordinates) is within the
    /// player ship's detection range times lastVisibility of the player.
    /// </summary>
    public static bool IsMapVisible(Vector3 position, float lastVisibility)
    {
        if (lastVisibility <= 0f || Player.PlayerShip == null || GameWorld.PlayerCoordinates == null)
        {
            return false;
        }

        float distance = Vector3.Distance(position, GameWorld.PlayerCoordinates.MapCoordinates) * SuperCoordinates.SECTOR_SIZE;
        float range = Player.PlayerShip.Stats.GetStatValue(Stat.DETECTION_RANGE) * lastVisibility;
        return distance <= range;
    }
}
