/*
 * Each test builds a fresh engine with a single star prefab, hand-assembles sector save data, and
 * injects it into GameManager. It then drives GameWorld only by assigning PlayerCoordinates,
 * calling its static helpers, or running one update. Every check reads both sides: the live
 * objects GameWorld reports and the stored PersistentData in each SectorData. The Engine
 * collection keeps these tests from running in parallel, since all of them share static world
 * state.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Rules the world rests on (new game, save, load, warp, missions): a persistent's save data survives
/// GameManager's JSON with its "$type" check; moving the player to another sector saves the old
/// sector's persistents and loads the new one's, also when the ship flies over the sector edge;
/// discovery and flags persist, loaded or not; a persistent injected near an unloaded target lands in
/// the target's sector.
/// </summary>
[Collection("Engine")]
public class WorldTests
{
    /// <summary>
    /// These three are reassigned by Setup, so each test sees only the objects it created.
    /// </summary>
    private GameManager _game;
    private AssetManager _assets;
    private Star _starPrefab;

    private GameData Setup()
    {
        // The reset comes before any GameObject is created, so objects from an earlier test cannot
        // leak into this one.
        EngineLoop.Reset();
        var root = new GameObject("Game");
        _game = root.AddComponent<GameManager>();
        root.AddComponent<GameWorld>();
        _assets = root.AddComponent<AssetManager>();

        GameObject prefab = GameObject.CreatePrefab("Test Star");
        _starPrefab = prefab.AddComponent<Star>();
        // The prefab's owner is NEUTRAL, so the round-trip test can tell that saved component data
        // overrides the prefab default.
        prefab.AddComponent<Owner>().teamId = TeamId.NEUTRAL;
        _assets.allPersistents.Add(_starPrefab);

        var data = new GameData();
        SetGameData(data);
        return data;
    }

    /// <summary>
    /// Landmarks are registered before the data is handed over, and the private _gameData field is
    /// set by reflection. The discovery test reuses this to swap in data reloaded from JSON.
    /// </summary>
    private void SetGameData(GameData data)
    {
        data.RegisterLandmarks();
        typeof(GameManager).GetField("_gameData", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(_game, data);
    }

    private StarData StarAt(string id, float x, float z)
    {
        // Starting from the prefab's own save data gives the record the prefab's name and
        // component entries; only the id and position are changed. Saved x and z become world x
        // and z with y at 0.
        var data = (StarData)_starPrefab.GetSaveData();
        data.persistentId = id;
        data.x = x;
        data.z = z;
        return data;
    }

    private static SectorData Sector(int ux, params PersistentData[] persistents)
    {
        // Only ux varies, so the sector id reads "sector_test_{ux}_0", for example
        // "sector_test_1_0" for ux 1.
        var sector = new SectorData { universe = "test", ux = ux, uz = 0, sectorPrefab = "Empty", teamStrengths = new List<TeamStrength>() };
        sector.persistents.AddRange(persistents);
        return sector;
    }

    private static PersistentData Saved(GameData data, int ux, string id)
    {
        // This reads the stored record, not a live object. List.Find yields null when no
        // persistent has that id.
        return data.GetSectorData(SectorData.GetSectorId("test", ux, 0)).persistents.Find(p => p.persistentId == id);
    }

    [Fact]
    public void SaveData_RoundTripsThroughTheSaveJsonWithItsTypes()
    {
        GameData data = Setup();
        StarData star = StarAt("STAR", 12f, -34f);
        star.baseVisibility = 3.5f;
        star.playerDiscovered = true;
        star.flags.Add("OBJECTIVE");
        star.componentData["Owner"] = new OwnerData { teamId = TeamId.CHITIK };
        data.sectors.Add(Sector(0, star));

        GameData loaded = _game.GameDataFromJson(_game.GetSaveJson(data));

        var back = Assert.IsType<StarData>(loaded.sectors[0].persistents[0]);
        Assert.Equal("STAR", back.persistentId);
        Assert.Equal("Test Star", back.prefabName);
        Assert.Equal(12f, back.x);
        Assert.Equal(-34f, back.z);
        Assert.Equal(3.5f, back.baseVisibility);
        Assert.True(back.playerDiscovered);
        Assert.Contains("OBJECTIVE", back.flags);
        Assert.Equal(TeamId.CHITIK, Assert.IsType<OwnerData>(back.componentData["Owner"]).teamId);

        // Loading the deserialized record must rebuild the right component type, position, owner
        // and objective flag, and register the object under its id.
        PersistentObject live = GameWorld.LoadPersistent(back);
        Assert.IsType<Star>(live);
        Assert.Equal(new Vector3(12f, 0f, -34f), live.Position);
        Assert.Equal(TeamId.CHITIK, live.GetComponent<Owner>().teamId);
        Assert.True(live.IsObjective);
        Assert.Same(live, GameWorld.GetPersistent("STAR"));
    }

    [Fact]
    public void ChangingSector_SavesTheOldPersistentsAndLoadsTheNewOnes()
    {
        GameData data = Setup();
        data.sectors.Add(Sector(0, StarAt("STAR_A", 100f, 100f)));
        data.sectors.Add(Sector(1, StarAt("STAR_B", -50f, 0f)));

        GameWorld.PlayerCoordinates = new SuperCoordinates("test", 0, 0, 0f, 0f);
        Assert.Equal("sector_test_0_0", GameWorld.PlayerSector.SectorId);
        PersistentObject starA = GameWorld.GetPersistent("STAR_A");
        Assert.NotNull(starA);
        Assert.Contains(starA, GameWorld.ActivePersistents);
        Assert.Null(GameWorld.GetPersistent("STAR_B"));

        // The star is moved after it was loaded, so the saved 300/-50 proves that leaving the
        // sector writes back live state rather than the original 100/100.
        starA.transform.position = new Vector3(300f, 0f, -50f);
        GameWorld.PlayerCoordinates = new SuperCoordinates("test", 1, 0, 0f, 0f);

        Assert.Equal("sector_test_1_0", GameWorld.PlayerSector.SectorId);
        Assert.NotNull(GameWorld.GetPersistent("STAR_B"));
        Assert.Null(GameWorld.GetPersistent("STAR_A"));
        Assert.DoesNotContain(starA, GameWorld.ActivePersistents);
        Assert.Equal(300f, Saved(data, 0, "STAR_A").x);
        Assert.Equal(-50f, Saved(data, 0, "STAR_A").z);

        // Once STAR_A is unloaded, its location comes from saved data: sector 0, local x 300.
        SuperCoordinates whereA = GameWorld.GetPersistentSuperCoordinates("STAR_A");
        Assert.Equal(0, whereA.uX);
        Assert.Equal(300f, whereA.localX);
    }

    [Fact]
    public void FlyingOverTheSectorEdge_MovesPlayerAndShipIntoTheNeighbour()
    {
        GameData data = Setup();
        data.sectors.Add(Sector(0, StarAt("STAR_A", 0f, 0f)));
        data.sectors.Add(Sector(1, StarAt("STAR_B", 0f, 0f)));
        new GameObject("Player").AddComponent<Player>();
        Ship ship = new GameObject("Ship").AddComponent<Ship>();
        Player.PlayerShip = ship;

        GameWorld.PlayerCoordinates = new SuperCoordinates("test", 0, 0, 0f, 0f);
        // Local x 2100 lies past the sector edge. After the update, the player is in ux 1 and x
        // has shifted by 4000 (2100 − 4000 = −1900), while z stays at 10.
        ship.transform.position = new Vector3(2100f, 0f, 10f);
        // The edge crossing is detected during this update, not when the ship position is
        // assigned.
        Manager<GameWorld>.Instance.OrderedUpdate();

        Assert.Equal("sector_test_1_0", GameWorld.PlayerSector.SectorId);
        Assert.Equal(1, GameWorld.PlayerCoordinates.uX);
        Assert.Equal(new Vector3(-1900f, 0f, 10f), ship.transform.position);
        Assert.NotNull(GameWorld.GetPersistent("STAR_B"));
    }

    [Fact]
    public void DiscoveryAndFlags_PersistLoadedOrNot()
    {
        GameData data = Setup();
        data.sectors.Add(Sector(0, StarAt("STAR_A", 0f, 0f)));
        data.sectors.Add(Sector(1, StarAt("STAR_B", 0f, 0f)));
        GameWorld.PlayerCoordinates = new SuperCoordinates("test", 0, 0, 0f, 0f);

        // STAR_A is loaded and STAR_B is not, so both the live path and the stored-data path of
        // each helper are exercised.
        GameWorld.MarkDiscovered("STAR_A");
        GameWorld.SetPersistentFlag("STAR_A", "OBJECTIVE", true);
        GameWorld.MarkDiscovered("STAR_B");
        GameWorld.SetPersistentFlag("STAR_B", "ACTIVE", true);
        Assert.True(GameWorld.GetPersistent("STAR_A").HasPlayerDiscovered);
        Assert.True(Saved(data, 1, "STAR_B").playerDiscovered);

        // Live STAR_A state must be written into the sector data before serializing, or its
        // discovery and flag would be lost.
        GameWorld.SaveSectors(data);
        GameData loaded = _game.GameDataFromJson(_game.GetSaveJson(data));
        // The world is cleared, the reloaded data is installed, and the player is placed again so
        // sector 0 loads from the JSON copy.
        GameWorld.ClearWorld();
        SetGameData(loaded);
        GameWorld.PlayerCoordinates = new SuperCoordinates("test", 0, 0, 0f, 0f);

        Assert.True(GameWorld.IsDiscovered("STAR_A"));
        Assert.True(GameWorld.GetPersistent("STAR_A").IsObjective);
        Assert.True(GameWorld.IsDiscovered("STAR_B"));
        Assert.True(GameWorld.GetPersistentFlag("STAR_B", "ACTIVE"));
        // A flag that was never set reads as false.
        Assert.False(GameWorld.GetPersistentFlag("STAR_B", "OBJECTIVE"));

        // The flag is cleared while STAR_B is unloaded; entering sector 1 must show that change on
        // the live object. STAR_A, now unloaded, must still answer from its saved record.
        GameWorld.SetPersistentFlag("STAR_B", "ACTIVE", false);
        GameWorld.PlayerCoordinates = new SuperCoordinates("test", 1, 0, 0f, 0f);
        Assert.True(GameWorld.GetPersistent("STAR_B").HasPlayerDiscovered);
        Assert.False(GameWorld.GetPersistent("STAR_B").HasFlag("ACTIVE"));
        Assert.True(GameWorld.GetPersistentFlag("STAR_A", "OBJECTIVE"));
    }

    [Fact]
    public void InjectNearAnUnloadedTarget_AddsALandmarkToTheTargetSector()
    {
        GameData data = Setup();
        data.sectors.Add(Sector(0, StarAt("STAR_A", 0f, 0f)));
        data.sectors.Add(Sector(1, StarAt("STAR_B", 500f, 0f)));
        GameWorld.PlayerCoordinates = new SuperCoordinates("test", 0, 0, 0f, 0f);

        // The target sits in unloaded sector 1, so the new record goes into that sector's data. An
        // unknown target id makes the call return false.
        Assert.True(GameWorld.InjectPersistentNear(_starPrefab, "STAR_B", 100f, "BEACON"));
        Assert.False(GameWorld.InjectPersistentNear(_starPrefab, "NOWHERE", 100f, "LOST"));

        PersistentData beacon = Saved(data, 1, "BEACON");
        Assert.NotNull(beacon);
        Assert.True(beacon.isLandmark);
        Assert.Same(beacon, data.GetLandmark("BEACON"));
        Assert.True(GameWorld.LandmarkExists("BEACON"));
        SuperCoordinates where = GameWorld.GetPersistentSuperCoordinates("BEACON");
        Assert.Equal(1, where.uX);
        // The beacon must lie 100 units from STAR_B's (500, 0, 0), checked to 2 decimal places.
        Assert.Equal(100f, Vector3.Distance(new Vector3(500f, 0f, 0f), where.LocalCoordinates), 2);

        // Entering sector 1 builds the beacon from the star prefab it was injected with.
        GameWorld.PlayerCoordinates = new SuperCoordinates("test", 1, 0, 0f, 0f);
        Assert.IsType<Star>(GameWorld.GetPersistent("BEACON"));
    }
}
