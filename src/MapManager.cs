/*
 * Keeps the map view's icons in step with game objects: a lookup from persistent id to icon is
 * filled from saved sector data on load, or one icon at a time as objects register or are
 * injected, and each icon is parented under the map container. Player notes have their own icon
 * lookup, filled from the log at load and then through log events, and cleared through deletion
 * events. Each frame the manager sets the shared map scale from camera elevation and shows or
 * hides the container. In map mode it also picks the hovered icon for the tip and the hovered
 * note, and opens the note panel on right click. Init, also reached through Reset, creates the tip
 * that TipCheck uses and subscribes the log handlers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MapManager : Manager<MapManager>, IInputCatcher {

    public MapIcon playerShipIcon;
    public NoteMapIcon logMapIconPrefab;
    public ObjectiveIndicator objectiveIndicator;
    public MapTip mapTipPrefab;
    public Transform mapContainer;
    public NexusSelection nexusSelection;
    public CameraController cameraController;
    public Camera coordinateCamera;
    public LayerMask mapMask;

    /// <summary>
    /// Shared map scale, rewritten in every Update from camera elevation and read by icons and
    /// markers through MapScale; it stays 1 when the player has no camera controller.
    /// </summary>
    private static float cachedScale;
    private NexusNavigator _currentNexus;
    /// <summary>
    /// Seconds accumulated in Update; the container is hidden only after this passes one second.
    /// </summary>
    private float timeSinceStart;

    /// <summary>
    /// Persistent id to map icon; Init replaces it with a new dictionary, so earlier entries are
    /// dropped.
    /// </summary>
    [System.NonSerialized]
    private Dictionary<string, MapIcon> mapLookup = new Dictionary<string, MapIcon>();
    /// <summary>
    /// Log item id to note icon; a deleted note keeps its key with a null value, which SlowUpdate
    /// skips.
    /// </summary>
    [System.NonSerialized]
    private Dictionary<string, NoteMapIcon> noteLookup = new Dictionary<string, NoteMapIcon>();

    MapTip _mapTip;
    /// <summary>
    /// Changed only through Hovered, so the icons' hover flags stay consistent with it.
    /// </summary>
    [System.NonSerialized]
    NoteMapIcon _hoveredNote;

    /// <summary>
    /// Forwards to the camera controller; entering map mode also zeroes the pan, so the view has no
    /// leftover offset from an earlier session.
    /// </summary>
    public static bool IsMapMode {
        get { return Instance.cameraController.IsMapMode; }
        set {
            Instance.cameraController.IsMapMode = value;
            if (value) {
                Instance.cameraController.PanOffset = Vector2.zero;
            }
        }
    }

    /// <summary>
    /// Converts the mouse into map x/z. The game camera's height divided by 100 is used as the
    /// depth for ScreenToWorldPoint on the coordinate camera, the resulting x and z are divided by
    /// 40 and added to the player's map coordinates, and the pan offset is added last. For example,
    /// camera y 500 gives depth 5, and a world x of 80 shifts the result by 2. Returns zero when
    /// there is no player sector.
    /// </summary>
    public static Vector2 MapCursorCoordinates {
        get {
            if (GameWorld.PlayerSector == null) {
                return Vector2.zero;
            }

            var pointer = Input.mousePosition;
            var cameraPos = Instance.cameraController.gameCamera.transform.position;
            cameraPos.y /= 100;
            pointer.z = cameraPos.y;
            pointer = Instance.coordinateCamera.ScreenToWorldPoint(pointer);
            var mapCoords = GameWorld.PlayerCoordinates.MapCoordinates;
            mapCoords.x += pointer.x / 40f;
            mapCoords.z += pointer.z / 40f;
            return new Vector2(mapCoords.x, mapCoords.z) + Instance.cameraController.PanOffset;
        }
    }

    /// <summary>
    /// Links a live object to an icon. An icon already stored under the id, such as one made by
    /// LoadFromGameData, is reused and handed the object; otherwise a new icon comes from the
    /// player ship icon or from the object's own icon prefab. Returns null and stores nothing when
    /// neither applies.
    /// </summary>
    public static MapIcon RegisterPersistent (PersistentObject po) {
        MapIcon mapIcon = null;
        if (Instance.mapLookup.ContainsKey(po.persistentId)) {
            mapIcon = Instance.mapLookup[po.persistentId];
            mapIcon.Persistent = po;
        }
        else {
            // The player ship takes the dedicated icon whenever one is assigned, ahead of its own
            // prefab; only icons from the object's prefab are renamed to the id.
            if (po == Player.PlayerShip && Instance.playerShipIcon != null) {
                mapIcon = Instantiate(Instance.playerShipIcon);
            }
            else if (po.mapIconPrefab != null) {
                mapIcon = Instantiate(po.mapIconPrefab);
                mapIcon.name = po.persistentId;
            }
            if (mapIcon != null) {
                mapIcon.transform.parent = Instance.mapContainer;
                mapIcon.Persistent = po;
                Instance.mapLookup[po.persistentId] = mapIcon;
            }
        }

        return mapIcon;
    }

    /// <summary>
    /// Builds an icon from saved data with no live object and writes it into the lookup under the
    /// id. An unknown prefab name is logged as an error and returns null; a prefab without an icon
    /// prefab returns null without a log.
    /// </summary>
    public static MapIcon InjectPersistent (PersistentData persistentData, SuperCoordinates coord) {
        var id = persistentData.persistentId;
        PersistentObject prefab = PersistentFactory.GetPrefab(persistentData.prefabName);
        if (prefab == null) {
            Debug.LogError("No prefab '" + persistentData.prefabName + "'");
            return null;
        }

        if (prefab.mapIconPrefab == null) {
            return null;
        }

        var mapIcon = Instantiate(prefab.mapIconPrefab);
        mapIcon.transform.parent = Instance.mapContainer;
        mapIcon.LoadFromData(coord, persistentData, prefab);
        Instance.mapLookup[id] = mapIcon;
        return mapIcon;
    }

    /// <summary>
    /// Clearing the current nexus also hides the selection marker; setting a nexus leaves the
    /// marker untouched.
    /// </summary>
    public static NexusNavigator CurrentNexus {
        get { return Instance._currentNexus; }
        set {
            Instance._currentNexus = value;
            if (value == null) {
                Instance.nexusSelection.Selection = null;
            }
        }
    }
    /// <summary>
    /// Write-only: moves the selection marker onto the given icon, or hides it when given null.
    /// </summary>
    public static MapIcon NavigatorTarget { set { Instance.nexusSelection.Selection = value; } }

    public static float MapScale {
        get { return cachedScale; }
    }
    /// <summary>
    /// The camera elevation, or 0 when the player has no camera controller.
    /// </summary>
    public static float MapElevation {
        get {
            if (Manager<Player>.Instance.cameraController != null) {
                return Player.Instance.cameraController.Elevation;
            }
            return 0;
        }
    }

    /// <summary>
    /// A live view of the current lookup's values, not a copy.
    /// </summary>
    public static System.Collections.Generic.ICollection<MapIcon> AllIcons { get { return Instance.mapLookup.Values; } }

    NoteMapIcon Hovered {
        get {
            return _hoveredNote;
        }
        // Acts only on a change: it clears the flag on the old note before raising it on the new
        // one, so at most one note shows as hovered.
        set {
            if (_hoveredNote != value) {
                if (_hoveredNote != null) {
                    _hoveredNote.IsHovered = false;
                }
                _hoveredNote = value;
                if (_hoveredNote != null) {
                    _hoveredNote.IsHovered = true;
                }
            }
        }
    }

    /// <summary>
    /// The manager claims mouse input only while map mode is on.
    /// </summary>
    public bool CatchesMouse { get { return IsMapMode; } }

    /// <summary>
    /// Rebuilds the map from saved data. Reset first clears the lookup and the container, then each
    /// sector's persistents get icons placed from that sector's coordinate. Unknown prefabs are
    /// skipped with a warning, and prefabs without an icon prefab are skipped silently. A duplicate
    /// id is logged, but the later icon replaces the earlier one in the lookup. Last, each player
    /// note in the log gets a note icon.
    /// </summary>
    public static void LoadFromGameData (GameData gameData) {
        Reset();

        foreach (SectorData sectorData in gameData.sectors) {
            SuperCoordinates sectorCoord = SuperCoordinates.FromSectorId(sectorData.SectorId);
            foreach (PersistentData persistentData in sectorData.persistents) {
                PersistentObject prefab = PersistentFactory.GetPrefab(persistentData.prefabName);
                if (prefab == null) {
                    Debug.LogWarning("Failed to get prefab: " + persistentData.prefabName);
                    continue;
                }

                if (prefab.mapIconPrefab != null) {
                    var icon = Instantiate(prefab.mapIconPrefab);
                    icon.name = persistentData.persistentId;
                    icon.LoadFromData(sectorCoord, persistentData, prefab);
                    icon.transform.parent = Instance.mapContainer;

                    if (Instance.mapLookup.ContainsKey(persistentData.persistentId)) {
                        Debug.LogWarning("Duplicate map icon in lookup: " + persistentData.persistentId + " while load " + sectorData.SectorId);
                    }
                    Instance.mapLookup[persistentData.persistentId] = icon;
                }
            }
        }

        foreach (var logItem in LogManager.LogItems) {
            if (logItem.logType == LogItemType.PLAYER_NOTE) {
                Instance.AddLogItem(logItem);
            }
        }
    }

    public static void MarkDiscovered (string persistentId) {
        if (Instance.mapLookup.ContainsKey(persistentId)) {
            Instance.mapLookup[persistentId].permanentlyVisible = true;
        }
        else {
            Debug.LogWarning("No persistent with id " + persistentId);
        }
    }

    /// <summary>
    /// Same as Init.
    /// </summary>
    public static void Reset () {
        Instance.Init();
    }

    void Start () {
        // Hands SlowUpdate to the task manager, which steps through its batches.
        GameTaskManager.ScheduleTask(SlowUpdate, 0.4f, 0.1f, 1f);
    }

    void Update () {
        // Set to 1 first, so the scale stays 1 without a camera controller. For example, elevation
        // 1000 with minGameElevation 250 gives a scale of 4.
        cachedScale = 1f;
        timeSinceStart += Time.deltaTime;

        if (Manager<Player>.Instance.cameraController != null) {
            cachedScale = Manager<Player>.Instance.cameraController.Elevation / Manager<Player>.Instance.cameraController.minGameElevation;
            if (Manager<Player>.Instance.cameraController.mapCamera.gameObject.activeSelf) {
                mapContainer.gameObject.SetActive(true);
            }
            else if (timeSinceStart > 1) {
                mapContainer.gameObject.SetActive(false);
            }
        }

        TipCheck();
        NoteCheck();
    }

    /// <summary>
    /// In map mode, finds the first hit under the mouse whose parents hold a visible MapIcon with
    /// non-empty tip text, and hands it to the tip; null hides the tip. Outside map mode the tip
    /// keeps its last target.
    /// </summary>
    void TipCheck () {
        if (IsMapMode) {
            
            var targets = GameUIManager.Instance.mapCameraTexture.MouseTargets;
            MapIcon tipTarget = null;
            foreach (var hit in targets) {
                MapIcon icon = hit.collider.GetComponentInParent<MapIcon>();
                
                if (icon != null && icon.IsVisible && icon.MapTipData != null && !string.IsNullOrEmpty(icon.MapTipData.text)) {
                    tipTarget = icon;
                    break;
                }
            }
            _mapTip.Target = tipTarget;
        }
    }

    /// <summary>
    /// Sets the hovered note from the first note icon under the mouse. Then, only in game, with no
    /// modal dialogue, and on a right click with mouse and keyboard, it opens the note panel on the
    /// hovered note, or on a new empty note made at the cursor.
    /// </summary>
    void NoteCheck () {
        if (IsMapMode) {
            var mapCoord = new Vector3(MapCursorCoordinates.x, 0, MapCursorCoordinates.y);
            // Taken from the cursor before the click check, so a new note is placed at the click
            // position.
            var superCoord = SuperCoordinates.FromMapCoord(mapCoord, GameWorld.PlayerCoordinates.universe);
            var targets = GameUIManager.Instance.mapCameraTexture.MouseTargets;
            NoteMapIcon targetIcon = null;
            foreach (var hit in targets) {
                NoteMapIcon icon = hit.collider.GetComponentInParent<NoteMapIcon>();
                if (icon != null) {
                    targetIcon = icon;
                    break;
                }
            }
            Hovered = targetIcon;

            // Hovering has already been updated above, even when these checks stop any note
            // editing.
            if (GameManager.Context != GameManager.GameContext.IN_GAME) {
                return;
            }
            if (MetaUIManager.CurrentModalDialogue != null) {
                return;
            }
            if (InputController.InputType == InputController.InputDevice.MouseKeyboard && Input.GetMouseButtonDown(1)) {
                if (Hovered != null) {
                    Manager<GameUIManager>.Instance.playerNotePanel.Open();
                    Manager<GameUIManager>.Instance.playerNotePanel.LogItem = Hovered.LogItem;
                }
                else {
                    var item = LogManager.AddPlayerNote(string.Empty, superCoord);

                    Manager<GameUIManager>.Instance.playerNotePanel.Open();
                    Manager<GameUIManager>.Instance.playerNotePanel.LogItem = item;
                }
            }
        }
    }

    /// <summary>
    /// Calls SlowUpdate on every map icon and then on every note icon, yielding after each 50 calls
    /// so the work is spread over several steps. The counter carries across both lists: with 30 map
    /// icons and 40 notes, the single mid-run yield comes after the 20th note. Both lists are
    /// copied first, so the lookups can change between steps.
    /// </summary>
    IEnumerable SlowUpdate () {
        int i = 0;
        int maxUpdates = 50;

        var mapIcons = new List<MapIcon>(mapLookup.Values);
        foreach (var icon in mapIcons) {
            if (icon != null) {
                icon.SlowUpdate();
            }
            i++;
            if (i >= maxUpdates) {
                i = 0;
                yield return true;
            }
        }

        var icons = new List<NoteMapIcon>(noteLookup.Values);
        foreach (var icon in icons) {
            if (icon != null) {
                icon.SlowUpdate();
            }
            i++;
            if (i >= maxUpdates) {
                i = 0;
                yield return true;
            }
        }
        yield return null;
    }

    /// <summary>
    /// Prepares a fresh map: a new lookup, a container created if none is assigned, every child of
    /// the container destroyed, and the selection hidden. Each handler is removed before it is
    /// added, so calling Init again leaves one subscription per event. It also points the map
    /// camera texture at the player's map camera.
    /// </summary>
    public override void Init () {
        Instance.mapLookup = new Dictionary<string, MapIcon>();
        if (mapContainer == null) {
            mapContainer = new GameObject().transform;
            mapContainer.parent = transform;
            mapContainer.name = "Map Elements";
        }
        foreach (Transform child in mapContainer) {
            Destroy(child.gameObject);
        }
        nexusSelection.Selection = null;

        GameUIManager.RegisterInputCatcher(this);
        GameEventManager.LogItemEvent -= this.HandleLogEvent;
        GameEventManager.LogItemEvent += this.HandleLogEvent;
        GameEventManager.LogItemDeletedEvent -= this.HandleLogDeleted;
        GameEventManager.LogItemDeletedEvent += this.HandleLogDeleted;

        Manager<GameUIManager>.Instance.mapCameraTexture.sourceCamera = Manager<Player>.Instance.cameraController.mapCamera;

        // Created after the children are destroyed, so the new tip survives the clear.
        _mapTip = Instantiate (mapTipPrefab);
        _mapTip.transform.parent = mapContainer;
    }

    void HandleLogEvent (object sender, LogItemEventArgs logEvent) {
        AddLogItem(logEvent.item);
    }

    /// <summary>
    /// An unknown id is logged and ignored. A known id keeps its key, but its value is set to null
    /// and the icon object is destroyed, so a second delete of the same id does nothing.
    /// </summary>
    void HandleLogDeleted (string id) {
        if (!noteLookup.ContainsKey(id)) {
            Debug.LogWarning("Could not find '" + id + "' in lookup");
            return;
        }
        var mapIcon = noteLookup[id];
        if (mapIcon != null) {
            noteLookup[id] = null;
            Destroy(mapIcon.gameObject);
        }
    }

    /// <summary>
    /// Items not flagged for the map are ignored; an item whose id is already present replaces the
    /// lookup entry.
    /// </summary>
    void AddLogItem (LogItem logItem) {
        if (!logItem.ShowInMap) {
            return;
        }
        var mapIcon = Instantiate(logMapIconPrefab);
        mapIcon.transform.parent = mapContainer;
        mapIcon.LogItem = logItem;
        noteLookup[logItem.id] = mapIcon;
    }
}
