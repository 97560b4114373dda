/*
 * Drives Health and Encounter directly on bare GameObjects, with no scene or harness. Each test
 * first calls EngineLoop.Reset, then builds the objects it needs. The Health test records the
 * OnDamaged and OnKilled events and checks them against TakeDamage's return values. The Encounter
 * test registers a ship prefab with the AssetManager, then checks the ships SpawnEncounter
 * returns.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Rules the combat and encounter jobs rest on, driven on bare objects: damage takes hit points,
/// reports the attacker and kills once at zero; an encounter spawns its ships for its team near a
/// place.
/// </summary>
[Collection("Engine")]
public class CombatTests
{
    /// <summary>
    /// Sets both maxHealth and current, so the component starts at full health.
    /// </summary>
    private static Health NewHealth(string name, float hitPoints)
    {
        var health = new GameObject(name).AddComponent<Health>();
        health.maxHealth = hitPoints;
        health.current = hitPoints;
        return health;
    }

    [Fact]
    public void Health_DamageTakesHitPointsAndKillsOnceAtZeroReportingTheAttacker()
    {
        EngineLoop.Reset();
        Health health = NewHealth("Target", 100f);
        Team attacker = new GameObject("Saurid").AddComponent<Team>();
        attacker.teamId = TeamId.SAURID;

        var aggressors = new List<TeamId>();
        float reported = 0f;
        int kills = 0;
        // Appends every aggressor and sums every reported damage, so the test can check both the
        // call count and the total.
        health.OnDamaged += (h, damage, aggressor) => { aggressors.Add(aggressor); reported += damage; };
        health.OnKilled += h => kills++;

        // TakeDamage returns the damage left over beyond current: 30 against 100 leaves 70 and
        // returns 0.
        Assert.Equal(0f, health.TakeDamage(30f, attacker));
        Assert.Equal(70f, health.current, 3);
        Assert.True(health.IsAlive);

        // 100 against the remaining 70 returns 30 and clamps current at 0. The event reports 30 +
        // 70 = 100, which is what was actually taken, and OnKilled fires once.
        float left = health.TakeDamage(100f, attacker);
        Assert.Equal(30f, left, 3);
        Assert.Equal(0f, health.current, 3);
        Assert.False(health.IsAlive);
        Assert.Equal(1, kills);
        Assert.Equal(new[] { TeamId.SAURID, TeamId.SAURID }, aggressors);
        Assert.Equal(100f, reported, 3);

        // Once dead, the whole 10 comes back as left over. Kill() on a dead Health does not fire
        // OnKilled again, so kills stays 1.
        Assert.Equal(10f, health.TakeDamage(10f, attacker));
        health.Kill();
        Assert.Equal(1, kills);
    }

    [Fact]
    public void Encounter_SpawnsItsShipsForItsTeamNearThePlace()
    {
        EngineLoop.Reset();
        var root = new GameObject("Game");
        root.AddComponent<GameWorld>();
        AssetManager assets = root.AddComponent<AssetManager>();
        GameObject prefab = GameObject.CreatePrefab("Raider");
        Ship raider = prefab.AddComponent<Ship>();
        prefab.AddComponent<Owner>().teamId = TeamId.NEUTRAL;
        // Two raiders at 12 each give the ThreatLevel of 24 checked below.
        raider.threatModel = 12f;
        assets.allPersistents.Add(raider);

        GameSector sector = new GameObject("Sector").AddComponent<GameSector>();
        sector.universe = "test";
        PersistentObject place = new GameObject("Planet").AddComponent<PersistentObject>();
        place.transform.position = new Vector3(500f, 0f, 0f);

        Encounter encounter = ScriptableObject.CreateInstance<Encounter>();
        encounter.name = "Raiders";
        encounter.teamId = TeamId.SAURID;
        encounter.ships = new List<Ship> { raider, raider };
        encounter.spawnDistance = 100f;
        encounter.spacing = 20f;

        List<PersistentObject> spawned = encounter.SpawnEncounter(sector, place);

        Assert.Equal(24f, encounter.ThreatLevel, 3);
        Assert.Equal(2, spawned.Count);
        foreach (PersistentObject persistent in spawned)
        {
            Ship ship = Assert.IsType<Ship>(persistent);
            Assert.Equal(TeamId.SAURID, ship.Owner.teamId);
            // Each spawned ship must sit under the sector's transform and be listed in
            // GameWorld.ActiveShips.
            Assert.Same(sector.transform, ship.transform.parent);
            Assert.Contains(ship, GameWorld.ActiveShips);
            float distance = Vector3.Distance(ship.Position, place.Position);
            // Accepts 99 to 103 units from the place, around spawnDistance 100.
            Assert.InRange(distance, 99f, 103f);
        }
        Assert.NotEqual(spawned[0].persistentId, spawned[1].persistentId);
    }
}
