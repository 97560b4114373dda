/*
 * Mission step that may spawn a swarm probe 1500 units from the player, at a random angle on the y
 * = 0 plane, when the player's sector is in the configured universe. It spawns at most once in a
 * row per sector and only when the probability roll passes. Every path advances after one attempt.
 */
using UnityEngine;

public class SpawnSwarmProbe : MissionNode
{
    public SwarmProbe swarmProbePrefab;
    public float spawnProbability = 0.1f;

    public string universe;

    /// <summary>
    /// Only the most recent spawn sector is remembered, so returning to a sector after spawning
    /// elsewhere allows another spawn there.
    /// </summary>
    string lastSectorSpawn;

    public override void UpdateNode()
    {
        base.UpdateNode();

        if (GameWorld.PlayerSector.universe != universe)
        {
            MoveNext();
            return;
        }

        if (GameWorld.PlayerSector.SectorId == lastSectorSpawn)
        {
            MoveNext();
            return;
        }

        // With spawnProbability 0.1, a roll of 0.4 exceeds it and skips, so roughly one attempt in
        // ten spawns.
        if (UnityEngine.Random.Range(0f, 1f) > spawnProbability)
        {
            MoveNext();
            return;
        }

        float angle = UnityEngine.Random.Range(0, 6.28f);
        Vector3 pos = new Vector3(Player.PlayerPosition.x + Mathf.Cos(angle) * 1500, 0, Player.PlayerPosition.z + Mathf.Sin(angle) * 1500f);

        PersistentObject persistent = GameWorld.SpawnPersistent(swarmProbePrefab.name, GameWorld.PlayerSector, null);

        persistent.transform.position = pos;

        lastSectorSpawn = GameWorld.PlayerSector.SectorId;
        MoveNext();
    }
}
