using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of everything that lives in a sector and is saved with it: ships, planets, stars, stations,
/// nexuses and the rest. It has an id, the name of the prefab it is made from, a position in its
/// sector, visibility, discovery and flags, and saves itself as a PersistentData.
/// </summary>
public class PersistentObject : MonoBehaviour, ISaveable<PersistentData>
{
    /// <summary>
    /// Seconds between SlowUpdate calls.
    /// </summary>
    public const float SLOW_UPDATE = 0.5f;

    public string persistentId;
    /// <summary>
    /// Name of the prefab this object is made from; PersistentFactory finds the prefab by it.
    /// </summary>
    public string prefabName;
    public bool isLandmark;
    /// <summary>
    /// How much this object adds to a sector's points of interest during generation.
    /// </summary>
    public float proceduralPOI;
    /// <summary>
    /// Visibility before dynamic changes: a multiplier of a viewer's detection range.
    /// </summary>
    public float baseVisibility = 1f;
    public MapIcon mapIconPrefab;

    [System.NonSerialized]
    protected Visible _visible;

    [System.NonSerialized]
    private HashSet<string> _flags = new HashSet<string>();
    [System.NonSerialized]
    private bool _playerDiscovered;
    [System.NonSerialized]
    private bool _killed;
    [System.NonSerialized]
    private bool _firstUpdateDone;
    [System.NonSerialized]
    private float _slowTimer;
    [System.NonSerialized]
    private SuperCoordinates _coordinates;
    [System.NonSerialized]
    private Dictionary<string, object> _pendingComponentData;
    [System.NonSerialized]
    private MapIcon _mapIcon;
    [System.NonSerialized]
    private EdgedarTarget _edgedarTarget;

    /// <summary>
    /// Set by GameWorld while the object is one of its active persistents.
    /// </summary>
    [System.NonSerialized]
    internal bool inWorld;

    /// <summary>
    /// Permanent objects stay on the map once the player has discovered them.
    /// </summary>
    public virtual bool IsPermanent => true;

    public bool IsAlive => !_killed;

    public bool HasPlayerDiscovered
    {
        get { return _playerDiscovered; }
        set { _playerDiscovered = value; }
    }

    /// <summary>
    /// Same as the "OBJECTIVE" flag.
    /// </summary>
    public bool IsObjective
    {
        get { return HasFlag("OBJECTIVE"); }
        set { SetFlag("OBJECTIVE", value); }
    }

    public Vector3 Position => transform.position;

    /// <summary>
    /// The sector this object is in: the sector it is parented under, else (player ship, transients)
    /// the player's sector.
    /// </summary>
    public GameSector Sector
    {
        get
        {
            GameSector sector = GetComponentInParent<GameSector>();
            if (sector == null && Manager<GameWorld>.Exists)
            {
                sector = GameWorld.PlayerSector;
            }
            return sector;
        }
    }

    /// <summary>
    /// A new SuperCoordinates each read: the sector's coordinates with this object's position as
    /// local position. Objects outside any sector count as in the player's sector while they are
    /// active in the world; otherwise (prefabs) the coordinates last loaded are returned.
    /// </summary>
    public SuperCoordinates SuperCoordinates
    {
        get
        {
            SuperCoordinates origin = null;
            GameSector sector = GetComponentInParent<GameSector>();
            if (sector != null)
            {
                origin = sector.SuperCoordinates;
            }
            else if (inWorld && Manager<GameWorld>.Exists)
            {
                origin = GameWorld.PlayerCoordinates;
            }

            if (origin == null)
            {
                return _coordinates;
            }

            Vector3 position = transform.position;
            return new SuperCoordinates(origin.universe, origin.uX, origin.uZ, position.x, position.z);
        }
    }

    public Visible Visible
    {
        get
        {
            if (_visible == null)
            {
                _visible = GetComponent<Visible>();
            }
            return _visible;
        }
    }

    /// <summary>
    /// The icon MapManager gave this object when it registered, or null.
    /// </summary>
    public MapIcon MapIcon => _mapIcon;

    public EdgedarTarget EdgedarTarget
    {
        get
        {
            if (_edgedarTarget == null)
            {
                _edgedarTarget = GetComponent<EdgedarTarget>();
            }
            return _edgedarTarget;
        }
    }

    /// <summary>
    /// An id unique to one object: the sector id, the prefab name and a random part, separated by
    /// "::" (UniverseGenerator.ValidateIds reads the sector id up to the first "::").
    /// </summary>
    public static string GenerateID(string sectorId, string prefabName)
    {
        return sectorId + "::" + prefabName + "::" + System.Guid.NewGuid().ToString("N").Substring(0, 12);
    }

    public bool HasFlag(string flag)
    {
        return _flags.Contains(flag);
    }

    public void SetFlag(string flag, bool value)
    {
        if (value)
        {
            _flags.Add(flag);
        }
        else
        {
            _flags.Remove(flag);
        }
    }

    /// <summary>
    /// Registers with the world (if it was not created through GameWorld), with the map, and makes
    /// sure there is a Visible for sensors to see.
    /// </summary>
    protected virtual void Start()
    {
        if (Visible == null)
        {
            _visible = gameObject.AddComponent<Visible>();
        }
        _visible.visibility = GetDynamicVis();

        if (Manager<GameWorld>.Exists)
        {
            if (string.IsNullOrEmpty(persistentId))
            {
                GameSector sector = Sector;
                persistentId = GenerateID(sector != null ? sector.SectorId : "transient", prefabName);
            }
            GameWorld.Register(this);
        }

        if (Manager<MapManager>.Exists && !string.IsNullOrEmpty(persistentId))
        {
            _mapIcon = MapManager.RegisterPersistent(this);
        }

        // A random phase spreads the slow updates of many objects over frames.
        _slowTimer = Random.Range(0f, SLOW_UPDATE);
    }

    protected virtual void Update()
    {
        if (!_firstUpdateDone)
        {
            _firstUpdateDone = true;
            FirstUpdate();
        }

        _slowTimer += Time.deltaTime;
        if (_slowTimer >= SLOW_UPDATE)
        {
            _slowTimer = 0f;
            SlowUpdate();
        }
    }

    /// <summary>
    /// Runs on the first Update, after every component's Start. Saved component state is applied again
    /// here, because components may reset it in their own Start (ShipCommodities sets its starting
    /// resources there).
    /// </summary>
    protected virtual void FirstUpdate()
    {
        if (_pendingComponentData != null)
        {
            LoadComponents(_pendingComponentData);
            _pendingComponentData = null;
        }
    }

    /// <summary>
    /// Every SLOW_UPDATE seconds: refreshes the visibility sensors see.
    /// </summary>
    protected virtual void SlowUpdate()
    {
        if (Visible != null)
        {
            Visible.visibility = GetDynamicVis();
        }
    }

    protected virtual float GetDynamicVis()
    {
        return baseVisibility;
    }

    /// <summary>
    /// Marks the object dead, lets its map icon fade, takes it out of the world and destroys it.
    /// </summary>
    protected virtual void Kill()
    {
        if (_killed)
        {
            return;
        }
        _killed = true;

        if (_mapIcon != null)
        {
            _mapIcon.PersistentDestroyed();
        }

        if (Manager<GameWorld>.Exists)
        {
            GameWorld.Unregister(this);
        }

        Destroy(gameObject);
    }

    /// <summary>
    /// Editor refresh of a prefab or scene object; fills the prefab name from the object's name when
    /// it is missing.
    /// </summary>
    public virtual PersistentObject EditorUpdate()
    {
        if (string.IsNullOrEmpty(prefabName))
        {
            prefabName = name;
        }
        return this;
    }

    public virtual PersistentData GetSaveData()
    {
        PersistentData data = new PersistentData();
        PopulateDefaultSave(data);
        return data;
    }

    public virtual void LoadFromData(PersistentData data)
    {
        persistentId = data.persistentId;
        if (!string.IsNullOrEmpty(data.prefabName))
        {
            prefabName = data.prefabName;
        }
        if (!string.IsNullOrEmpty(data.name))
        {
            name = data.name;
        }

        transform.position = new Vector3(data.x, transform.position.y, data.z);
        _coordinates = data.coordinates;
        isLandmark = data.isLandmark;
        _playerDiscovered = data.playerDiscovered;

        _flags = new HashSet<string>();
        if (data.flags != null)
        {
            _flags.UnionWith(data.flags);
        }

        if (data.componentData != null && data.componentData.Count > 0)
        {
            LoadComponents(data.componentData);
            _pendingComponentData = data.componentData;
        }
    }

    /// <summary>
    /// Fills the fields every persistent saves. A prefab without a prefab name saves the name it is
    /// listed under in PersistentFactory.
    /// </summary>
    protected void PopulateDefaultSave(PersistentData data)
    {
        data.persistentId = persistentId;
        data.prefabName = prefabName;
        if (string.IsNullOrEmpty(data.prefabName) && PersistentFactory.GetPrefab(name) == this)
        {
            data.prefabName = name;
        }
        data.name = name;

        Vector3 position = transform.position;
        data.x = position.x;
        data.z = position.z;
        data.coordinates = SuperCoordinates;

        data.isLandmark = isLandmark;
        data.playerDiscovered = _playerDiscovered;
        data.lastVisibility = Visible != null ? Visible.visibility : baseVisibility;
        data.flags = new List<string>(_flags);

        data.componentData = new Dictionary<string, object>();
        foreach (IPersistentComponent component in GetComponents<IPersistentComponent>())
        {
            data.componentData[component.GetType().Name] = component.GetSaveData();
        }
    }

    private void LoadComponents(Dictionary<string, object> componentData)
    {
        foreach (IPersistentComponent component in GetComponents<IPersistentComponent>())
        {
            object componentState;
            if (componentData.TryGetValue(component.GetType().Name, out componentState) && componentState != null)
            {
                component.LoadFromData(componentState);
            }
        }
    }
}
