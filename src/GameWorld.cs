using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The universe as the player meets it. Only the player's sector is loaded: setting PlayerCoordinates
/// to another sector saves the old sector's persistents back into its SectorData, destroys it, and
/// builds the new one from GameData. Persistents are looked up by id among the loaded ones, and
/// otherwise in the saved sectors. Static members all route through Instance.
/// </summary>
public class GameWorld : Manager<GameWorld>
{
    /// <summary>
    /// Sector prefab name of sectors that have no saved data (deep space); no prefab has it, so such a
    /// sector is an empty GameSector.
    /// </summary>
    public const string DEEP_SPACE = "Deep Space";

    /// <summary>
    /// Chooses the music of each sector; found among this object's children when not set.
    /// </summary>
    public WorldMusicSource musicSource;

    [System.NonSerialized]
    private SuperCoordinates _playerCoordinates;
    [System.NonSerialized]
    private GameSector _playerSector;

    [System.NonSerialized]
    private List<PersistentObject> _persistents = new List<PersistentObject>();
    [System.NonSerialized]
    private List<Ship> _ships = new List<Ship>();
    [System.NonSerialized]
    private Dictionary<string, PersistentObject> _lookup = new Dictionary<string, PersistentObject>();

    // Saved persistents by id, with their sector; rebuilt when GameData or its sectors change.
    [System.NonSerialized]
    private Dictionary<string, PersistentData> _savedData = new Dictionary<string, PersistentData>();
    [System.NonSerialized]
    private Dictionary<string, SectorData> _savedSectors = new Dictionary<string, SectorData>();
    [System.NonSerialized]
    private GameData _indexedData;
    [System.NonSerialized]
    private int _indexedSectorCount = -1;

    /// <summary>
    /// The player's position in the universe, kept up to date from the player ship every frame.
    /// Setting it stores a copy and, when the sector differs, saves and unloads the current sector and
    /// loads the new one; the caller places the player ship.
    /// </summary>
    public static SuperCoordinates PlayerCoordinates
    {
        get { return Instance._playerCoordinates; }
        set { Instance.MovePlayer(value); }
    }

    public static GameSector PlayerSector => Instance._playerSector;

    /// <summary>
    /// Every live persistent: those of the player's sector, the player ship and any spawned elsewhere.
    /// Killed ones leave at once, destroyed ones on the next read.
    /// </summary>
    public static List<PersistentObject> ActivePersistents
    {
        get
        {
            Instance._persistents.RemoveAll(p => p == null);
            return Instance._persistents;
        }
    }

    public static List<Ship> ActiveShips
    {
        get
        {
            Instance._ships.RemoveAll(s => s == null);
            return Instance._ships;
        }
    }

    public static WorldMusicSource MusicSource
    {
        get
        {
            if (Instance.musicSource == null)
            {
                Instance.musicSource = Instance.GetComponentInChildren<WorldMusicSource>();
            }
            return Instance.musicSource;
        }
    }

    public override void Init()
    {
        base.Init();
        if (musicSource == null)
        {
            musicSource = GetComponentInChildren<WorldMusicSource>();
        }
        _indexedData = null;
        _indexedSectorCount = -1;
    }

    /// <summary>
    /// Runs after all Updates (GameManager.LateUpdate): takes the player's local position from the
    /// player ship and, once the ship has left the sector, moves it and the player into the neighbour
    /// sector.
    /// </summary>
    public void OrderedUpdate()
    {
        if (_playerCoordinates == null || Player.PlayerShip == null)
        {
            return;
        }

        Vector3 position = Player.PlayerShip.transform.position;
        TakeShipPosition();

        if (_playerCoordinates.OutOfSector)
        {
            SuperCoordinates next = SuperCoordinates.Normalized(_playerCoordinates);
            Vector3 shift = new Vector3(
                (next.uX - _playerCoordinates.uX) * SuperCoordinates.SECTOR_SIZE,
                0f,
                (next.uZ - _playerCoordinates.uZ) * SuperCoordinates.SECTOR_SIZE);
            Player.PlayerShip.transform.position = position - shift;
            MovePlayer(next);
        }
    }

    /// <summary>
    /// The live persistent with that id, or null when it is not loaded.
    /// </summary>
    public static PersistentObject GetPersistent(string persistentId)
    {
        if (string.IsNullOrEmpty(persistentId))
        {
            return null;
        }

        PersistentObject persistent;
        if (Instance._lookup.TryGetValue(persistentId, out persistent))
        {
            if (persistent != null)
            {
                return persistent;
            }
            Instance._lookup.Remove(persistentId);
        }
        return null;
    }

    /// <summary>
    /// Where the persistent is, loaded or not; a new object each call. Null when no persistent has the
    /// id.
    /// </summary>
    public static SuperCoordinates GetPersistentSuperCoordinates(string persistentId)
    {
        PersistentObject persistent = GetPersistent(persistentId);
        if (persistent != null)
        {
            return persistent.SuperCoordinates;
        }

        SectorData sector;
        PersistentData data = Instance.FindSavedData(persistentId, out sector);
        if (data != null)
        {
            return new SuperCoordinates(sector.universe, sector.ux, sector.uz, data.x, data.z);
        }

        PersistentData landmark = GetLandmark(persistentId);
        if (landmark != null && landmark.coordinates != null)
        {
            return new SuperCoordinates(landmark.coordinates);
        }

        return null;
    }

    /// <summary>
    /// A live copy of the named prefab in the given sector (the player's when null), under assignId
    /// (which makes it a landmark) or a new id. The caller places it.
    /// </summary>
    public static PersistentObject SpawnPersistent(string prefabName, GameSector sector, string assignId)
    {
        PersistentObject persistent = PersistentFactory.Create(prefabName);
        if (persistent == null)
        {
            return null;
        }

        if (sector == null)
        {
            sector = Instance._playerSector;
        }
        if (sector != null)
        {
            persistent.transform.parent = sector.transform;
        }

        if (!string.IsNullOrEmpty(assignId))
        {
            persistent.persistentId = assignId;
            persistent.isLandmark = true;
        }
        else
        {
            persistent.persistentId = PersistentObject.GenerateID(sector != null ? sector.SectorId : "transient", persistent.prefabName);
        }

        Register(persistent);
        return persistent;
    }

    /// <summary>
    /// A live persistent made from saved data, put in the player's sector.
    /// </summary>
    public static PersistentObject LoadPersistent(PersistentData data)
    {
        PersistentObject persistent = PersistentFactory.Create(data);
        if (persistent == null)
        {
            return null;
        }

        GameSector sector = Instance._playerSector;
        if (string.IsNullOrEmpty(persistent.persistentId))
        {
            persistent.persistentId = PersistentObject.GenerateID(sector != null ? sector.SectorId : "transient", persistent.prefabName);
        }
        if (sector != null)
        {
            persistent.transform.parent = sector.transform;
        }

        Register(persistent);
        return persistent;
    }

    /// <summary>
    /// Puts a new persistent from the prefab at the given distance (random direction) from the
    /// target, wherever the target is: live into the player's sector, else into the target's saved
    /// sector with a map icon. With an assignedId the new persistent is a landmark under that id.
    /// False when the prefab or the target is missing.
    /// </summary>
    public static bool InjectPersistentNear(PersistentObject prefab, string targetId, float distance, string assignedId)
    {
        if (prefab == null)
        {
            Debug.LogWarning("No prefab to inject near '" + targetId + "'");
            return false;
        }

        float angle = Random.Range(0f, Mathf.PI * 2f);
        Vector3 offset = new Vector3(Mathf.Cos(angle) * distance, 0f, Mathf.Sin(angle) * distance);

        PersistentObject target = GetPersistent(targetId);
        if (target != null)
        {
            string prefabName = string.IsNullOrEmpty(prefab.prefabName) ? prefab.name : prefab.prefabName;
            PersistentObject spawned = SpawnPersistent(prefabName, target.Sector, assignedId);
            if (spawned == null)
            {
                return false;
            }
            spawned.transform.position = target.Position + offset;
            return true;
        }

        SectorData sector;
        PersistentData targetData = Instance.FindSavedData(targetId, out sector);
        if (targetData == null)
        {
            Debug.LogWarning("No persistent '" + targetId + "' to inject near");
            return false;
        }

        PersistentData data = prefab.GetSaveData();
        if (!string.IsNullOrEmpty(assignedId))
        {
            data.persistentId = assignedId;
            data.isLandmark = true;
        }
        else
        {
            data.persistentId = PersistentObject.GenerateID(sector.SectorId, data.prefabName);
        }
        data.x = targetData.x + offset.x;
        data.z = targetData.z + offset.z;
        data.coordinates = new SuperCoordinates(sector.universe, sector.ux, sector.uz, data.x, data.z);

        sector.persistents.Add(data);
        Instance._savedData[data.persistentId] = data;
        Instance._savedSectors[data.persistentId] = sector;
        GameManager.GameData.RegisterPersistent(data);

        if (Manager<MapManager>.Exists)
        {
            MapManager.InjectPersistent(data, SuperCoordinates.FromSectorId(sector.SectorId));
        }
        return true;
    }

    public static void SetPersistentFlag(string persistentId, string flag, bool value)
    {
        PersistentObject persistent = GetPersistent(persistentId);
        if (persistent != null)
        {
            persistent.SetFlag(flag, value);
            return;
        }

        PersistentData data = Instance.FindAnyData(persistentId);
        if (data == null)
        {
            Debug.LogWarning("No persistent '" + persistentId + "' to set flag " + flag);
            return;
        }

        if (data.flags == null)
        {
            data.flags = new List<string>();
        }
        data.flags.Remove(flag);
        if (value)
        {
            data.flags.Add(flag);
        }
    }

    public static bool GetPersistentFlag(string persistentId, string flag)
    {
        PersistentObject persistent = GetPersistent(persistentId);
        if (persistent != null)
        {
            return persistent.HasFlag(flag);
        }

        PersistentData data = Instance.FindAnyData(persistentId);
        return data != null && data.flags != null && data.flags.Contains(flag);
    }

    /// <summary>
    /// Records the discovery on the persistent (live or saved) and makes its map icon stay visible.
    /// </summary>
    public static void MarkDiscovered(string persistentId)
    {
        PersistentObject persistent = GetPersistent(persistentId);
        if (persistent != null)
        {
            persistent.HasPlayerDiscovered = true;
        }
        else
        {
            PersistentData data = Instance.FindAnyData(persistentId);
            if (data != null)
            {
                data.playerDiscovered = true;
            }
        }

        if (Manager<MapManager>.Exists)
        {
            MapManager.MarkDiscovered(persistentId);
        }
    }

    public static bool IsDiscovered(string persistentId)
    {
        PersistentObject persistent = GetPersistent(persistentId);
        if (persistent != null)
        {
            return persistent.HasPlayerDiscovered;
        }

        PersistentData data = Instance.FindAnyData(persistentId);
        return data != null && data.playerDiscovered;
    }

    /// <summary>
    /// True when a persistent with the id exists anywhere in the universe.
    /// </summary>
    public static bool LandmarkExists(string persistentId)
    {
        return GetPersistent(persistentId) != null || Instance.FindAnyData(persistentId) != null;
    }

    /// <summary>
    /// Writes the loaded sector's persistents into the game data (the other sectors are saved when
    /// they unload), and the player's position as the ship stands now: code may have moved the ship
    /// since the last LateUpdate (launching from the station saves in the same click).
    /// </summary>
    public static void SaveSectors(GameData data)
    {
        if (Instance._playerCoordinates != null && Player.PlayerShip != null && data.playerData != null)
        {
            Instance.TakeShipPosition();
            data.playerData.playerCoordinates = Instance._playerCoordinates;
        }
        if (Instance._playerSector != null)
        {
            data.SetSectorData(Instance._playerSector.GetSaveData());
        }
        Instance._indexedSectorCount = -1;
    }

    /// <summary>
    /// Destroys the loaded sector without saving it and forgets every persistent and the player's
    /// position, before another game is loaded.
    /// </summary>
    public static void ClearWorld()
    {
        GameWorld world = Instance;
        if (world._playerSector != null)
        {
            world._playerSector.gameObject.SetActive(false);
            Destroy(world._playerSector.gameObject);
        }
        world._playerSector = null;
        world._playerCoordinates = null;

        foreach (PersistentObject persistent in world._persistents)
        {
            if (persistent != null)
            {
                persistent.inWorld = false;
            }
        }
        world._persistents.Clear();
        world._ships.Clear();
        world._lookup.Clear();
        world._indexedData = null;
        world._indexedSectorCount = -1;
    }

    /// <summary>
    /// Makes a live persistent one of the world's active persistents, findable by its id.
    /// </summary>
    internal static void Register(PersistentObject persistent)
    {
        GameWorld world = Instance;
        if (!persistent.inWorld)
        {
            persistent.inWorld = true;
            world._persistents.Add(persistent);
            Ship ship = persistent as Ship;
            if (ship != null)
            {
                world._ships.Add(ship);
            }
        }

        if (!string.IsNullOrEmpty(persistent.persistentId))
        {
            world._lookup[persistent.persistentId] = persistent;
        }
    }

    internal static void Unregister(PersistentObject persistent)
    {
        GameWorld world = Instance;
        persistent.inWorld = false;
        world._persistents.Remove(persistent);
        Ship ship = persistent as Ship;
        if (ship != null)
        {
            world._ships.Remove(ship);
        }

        PersistentObject registered;
        if (!string.IsNullOrEmpty(persistent.persistentId)
            && world._lookup.TryGetValue(persistent.persistentId, out registered)
            && registered == persistent)
        {
            world._lookup.Remove(persistent.persistentId);
        }
    }

    /// <summary>
    /// The player's local position from the player ship, as a new object, so coordinates handed out
    /// earlier (e.g. into save data) stay as they were.
    /// </summary>
    private void TakeShipPosition()
    {
        Vector3 position = Player.PlayerShip.transform.position;
        _playerCoordinates = new SuperCoordinates(
            _playerCoordinates.universe, _playerCoordinates.uX, _playerCoordinates.uZ, position.x, position.z);
    }

    private void MovePlayer(SuperCoordinates coordinates)
    {
        if (coordinates == null)
        {
            _playerCoordinates = null;
            return;
        }

        _playerCoordinates = new SuperCoordinates(coordinates);

        string sectorId = _playerCoordinates.GetSectorId();
        if (_playerSector != null)
        {
            if (_playerSector.SectorId == sectorId)
            {
                return;
            }
            UnloadSector();
        }

        LoadSector(_playerCoordinates);
    }

    /// <summary>
    /// Saves the player's sector into GameData, takes its persistents out of the world and destroys
    /// it.
    /// </summary>
    private void UnloadSector()
    {
        GameSector sector = _playerSector;
        GameData gameData = GameManager.GameData;
        if (gameData != null)
        {
            gameData.SetSectorData(sector.GetSaveData());
        }

        foreach (Transform child in sector.transform)
        {
            PersistentObject persistent = child.GetComponent<PersistentObject>();
            if (persistent != null)
            {
                Unregister(persistent);
            }
        }

        sector.gameObject.SetActive(false);
        Destroy(sector.gameObject);
        _playerSector = null;
        _indexedSectorCount = -1;
    }

    /// <summary>
    /// Builds the sector at the coordinates from its saved data: a copy of its GameSector prefab (an
    /// empty sector when there is none) filled with its persistents.
    /// </summary>
    private void LoadSector(SuperCoordinates coordinates)
    {
        string sectorId = coordinates.GetSectorId();
        GameData gameData = GameManager.GameData;
        SectorData data = gameData != null ? gameData.GetSectorData(sectorId) : null;
        if (data == null)
        {
            data = new SectorData();
            data.universe = coordinates.universe;
            data.ux = coordinates.uX;
            data.uz = coordinates.uZ;
            data.sectorPrefab = DEEP_SPACE;
            data.teamStrengths = new List<TeamStrength>();
        }

        GameSector prefab = null;
        foreach (GameSector sectorPrefab in AssetManager.AllSectors)
        {
            if (sectorPrefab != null && sectorPrefab.name == data.sectorPrefab)
            {
                prefab = sectorPrefab;
                break;
            }
        }

        GameSector sector;
        if (prefab != null)
        {
            sector = Instantiate(prefab);
        }
        else
        {
            sector = new GameObject().AddComponent<GameSector>();
        }
        sector.name = data.sectorPrefab;

        _playerSector = sector;
        _indexedSectorCount = -1;
        sector.LoadFromData(data);
    }

    /// <summary>
    /// A persistent's saved data from a sector other than the loaded one (whose live objects are what
    /// counts), with that sector; null when there is none.
    /// </summary>
    private PersistentData FindSavedData(string persistentId, out SectorData sectorData)
    {
        sectorData = null;
        if (string.IsNullOrEmpty(persistentId))
        {
            return null;
        }

        GameData gameData = GameManager.GameData;
        if (gameData == null)
        {
            return null;
        }

        if (gameData != _indexedData || gameData.sectors.Count != _indexedSectorCount)
        {
            IndexSavedData(gameData);
        }

        PersistentData data;
        if (!_savedData.TryGetValue(persistentId, out data))
        {
            return null;
        }

        SectorData sector = _savedSectors[persistentId];
        if (_playerSector != null && sector.SectorId == _playerSector.SectorId)
        {
            return null;
        }

        sectorData = sector;
        return data;
    }

    /// <summary>
    /// Saved data of a persistent that is not loaded, from its sector or else from the landmark
    /// lookup.
    /// </summary>
    private PersistentData FindAnyData(string persistentId)
    {
        SectorData sector;
        PersistentData data = FindSavedData(persistentId, out sector);
        if (data == null)
        {
            data = GetLandmark(persistentId);
        }
        return data;
    }

    private static PersistentData GetLandmark(string persistentId)
    {
        if (string.IsNullOrEmpty(persistentId) || GameManager.GameData == null)
        {
            return null;
        }
        return GameManager.GameData.GetLandmark(persistentId);
    }

    /// <summary>
    /// The first persistent with an id wins, as in GameData.RegisterLandmarks.
    /// </summary>
    private void IndexSavedData(GameData gameData)
    {
        _savedData.Clear();
        _savedSectors.Clear();
        foreach (SectorData sector in gameData.sectors)
        {
            foreach (PersistentData data in sector.persistents)
            {
                if (data == null || string.IsNullOrEmpty(data.persistentId) || _savedData.ContainsKey(data.persistentId))
                {
                    continue;
                }
                _savedData[data.persistentId] = data;
                _savedSectors[data.persistentId] = sector;
            }
        }
        _indexedData = gameData;
        _indexedSectorCount = gameData.sectors.Count;
    }
}
