using UnityEngine;

/// <summary>
/// Finds a persistent object in the player's path
/// </summary>
public class SpawnPersistentInPath : MissionNode
{
    /// <summary>
    /// The prefab of persistent object to spawn
    /// </summary>
    public PersistentObject persistent;

    public float distance = 500;
    public float spread = 200;

    /// <summary>
    /// Angle in degrees to offset the spawn from the current path of the player
    /// </summary>
    public float offsetAngle;

    /// <summary>
    /// If set, will instantiate the object with this mission id
    /// </summary>
    public string assignId;

    /// <summary>
    /// This runs in SlowUpdate rather than UpdateNode, so the spawn happens on the first slow tick.
    /// </summary>
    public override void SlowUpdate()
    {
        base.SlowUpdate();

        // Player.PlayerShip is read without a null check, so a ship must exist when this node
        // runs.
        Vector3 pos = Player.PlayerPosition + Player.PlayerShip.transform.forward * distance;

        if (Mathf.Abs(offsetAngle) > 0.01f)
        {
            Vector3 dir = Quaternion.Euler(0, offsetAngle, 0) * Player.PlayerShip.transform.forward;
            pos = Player.PlayerPosition + dir * distance;
        }

        // The offset is a uniform angle with a uniform radius up to spread, so points gather
        // toward the centre. The angle 6.28 is about 2π.
        float randomAngle = Random.Range(0, 6.28f);
        float randomDistance = Random.Range(0, spread);
        pos.x += Mathf.Cos(randomAngle) * randomDistance;
        pos.z += Mathf.Sin(randomAngle) * randomDistance;

        PersistentObject spawned = GameWorld.SpawnPersistent(persistent.name, GameWorld.PlayerSector, assignId);
        // The position is built in world terms but assigned as local to the player sector.
        spawned.transform.localPosition = pos;

        MoveNext();
    }
}
