/*
 * Central singleton that owns game time, the pause state and the UI context, and turns the whole
 * game into and out of a GameData snapshot. To save, GetSaveData asks each subsystem manager for
 * its data and then has GameWorld write the sectors; QuickSave passes the result to MetaManager.
 * To load, LoadFromData clears the world and hands each data block back to its manager. Saves are
 * JSON written with Newtonsoft type names, and on reading every $type entry is checked against an
 * allow rule before anything is deserialized. Each frame, Update eases Time.timeScale toward zero
 * or toward the unpaused scale and advances game time, and LateUpdate drives the world, camera and
 * environment in a fixed order.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class LogItemEventArgs : System.EventArgs
{
    public LogItem item;

    public LogItemEventArgs(LogItem item) { this.item = item; }
}

public class ResearchEventArgs : System.EventArgs
{
    public Technology tech;

    public ResearchEventArgs(Technology tech) { this.tech = tech; }
}

public class BlueprintEventArgs : System.EventArgs
{
    public ShipBlueprint blueprint;

    public BlueprintEventArgs(ShipBlueprint blueprint) { this.blueprint = blueprint; }
}
public class GameManager : Manager<GameManager>, ISaveable<GameData> {
    /// <summary>
    /// Setting Context also decides pausing and HUD visibility; only IN_GAME and START_MENU run
    /// unpaused.
    /// </summary>
    public enum GameContext
    {
        UNSTARTED,
        IN_GAME,
        STATION,
        MODAL_DIALOG,
        START_MENU
    }
    
    public struct Date
    {
        public int year;
        public int month;
        public int day;
    }
    /// <summary>
    /// Game-time seconds per in-game day, so each game-time second advances the calendar by 86400 /
    /// 750 = 115.2 seconds.
    /// </summary>
    public const float SECONDS_PER_DAY = 750.0f;
    /// <summary>
    /// Multiplier on game time while a GatewayTransition is active, so 1 scaled second then counts
    /// as 15.
    /// </summary>
    public const float WARP_TIME_SCALE = 15f;
    
    
    public Date gameStartDate;
    
    public Transform transients;

    [System.NonSerialized] public string startSector;

    /// <summary>
    /// Reused across saves: GetSaveData writes into this same object whenever it exists.
    /// </summary>
    [SerializeField] private GameData _gameData;

    /// <summary>
    /// Static, like _paused, and read through Context and IsPaused, while most other state lives on
    /// the instance.
    /// </summary>
    private static GameContext _context;
    
    private static bool _paused;
    private GameTransition _transition;
    [System.NonSerialized] private string _saveHintImage;

    [System.NonSerialized]
    private float _difficulty = 1f;


    private float _gameTime;
    public int _totalAnomalies;

    private int _gameNumber;
    
    /// <summary>
    /// Target scale that Update lerps Time.timeScale back to when unpaused; Awake captures it from
    /// Time.timeScale.
    /// </summary>
    [System.NonSerialized]
    public static float unpausedTimeScale = 1.0f;

    /// <summary>
    /// Real play time, counted with unscaled delta so it keeps growing while paused.
    /// </summary>
    [System.NonSerialized]
    private float _elapsedTime;

    [System.NonSerialized]
    private bool _cheatsEnabled;

    [System.NonSerialized] private bool gameOver;

    public static GameData GameData => Instance._gameData;
    public static GameContext Context
    {
        get { return _context; }
        set
        {
            // Checks the previous context before it is overwritten at the end of the setter;
            // leaving IN_GAME or START_MENU while running resets the unpaused scale to 1.
            if(_context == GameContext.IN_GAME || _context == GameContext.START_MENU) { // last context
                if(!IsPaused) {
                    unpausedTimeScale = 1f;    
                }
            }
            if (value == GameContext.IN_GAME || value == GameContext.START_MENU)
            {
                IsPaused = false;
            }
            else
            {
                IsPaused = true;
            }

            if (value == GameContext.IN_GAME)
            {
                // The HUD follows the player's preference only in IN_GAME; every other context
                // hides it.
                GameUIManager.ShowHUD = Manager<GameUIManager>.Instance.playerHUDPref;
            }
            else
            {
                GameUIManager.ShowHUD = false;
            }

            _context = value;
        }
    }

    public static float GameTime => Instance._gameTime;
    

    /// <summary>
    /// Fraction of anomalies surveyed, using float division, so a total of 0 gives infinity or NaN
    /// rather than an exception.
    /// </summary>
    public static float AnomalyProgress => (float) Manager<Player>.Instance.anomaliesSurveyed / (float) Instance._totalAnomalies;


    /// <summary>
    /// Strength of pirates and other hostile bands.
    /// </summary>
    public static float Difficulty {
        get
        {
            return Instance._difficulty;
        }
        set
        {
            // Zero or negative values are ignored with a warning and the previous difficulty
            // stays; LoadFromData also goes through this setter.
            if (value <= 0) {
                Debug.LogWarning("Difficulty must be greater than 0");
                return;
            }

            Instance._difficulty = value;
        }
    }
    
    public static float ElapsedTime => Instance._elapsedTime;

    public static float LastSaveTime
    {
        get
        {
            // Game time stored in _gameData by the last GetSaveData or LoadFromData, or 0 when
            // there is none.
            if (Instance._gameData != null)
            {
                return Instance._gameData.gameTime;
            }

            return 0;
        }
    }

    public static bool IsPaused
    {
        get => _paused;
        set
        {
            if (_paused != value)
            {
                _paused = value;
            }

        }
    }
    public static bool CheatEnabled {
        set => Instance._cheatsEnabled = value;
        get => Instance._cheatsEnabled;
    }

    /// <summary>
    /// Shows the game-over panel after 4.5 s through a coroutine; a second call while one is
    /// pending only logs a warning, because the flag is cleared only once the panel is shown.
    /// </summary>
    public static void GameOver(string title = null, string description = null)
    {
        // EndGame due to Game Over state
        if (Instance.gameOver) {
            Debug.LogWarning("Game already over");
            return;
        }

        Instance.gameOver = true;
        Instance.StartCoroutine(Instance.DelayedGameOver(4.5f, title, description));
        
    }

    public static GameTransition Transition => Instance._transition;

    public static string SaveHintImage
    {
        get => Instance._saveHintImage;
        set => Instance._saveHintImage = value;
    }

    public static System.DateTime GetGameDate()
    {
        // Start date plus GameTime converted to days: for example, GameTime 1500 is 2 days, so 1
        // Jan becomes 3 Jan.
        var startDate = new System.DateTime(Instance.gameStartDate.year, Instance.gameStartDate.month, Instance.gameStartDate.day);
        startDate = startDate.AddSeconds(GameTime * (86400f / SECONDS_PER_DAY));
        return startDate;
    }
    
    public static System.DateTime GetGameDate(int offset = 0)
    { 
        var startDate = new System.DateTime(Instance.gameStartDate.year, Instance.gameStartDate.month, Instance.gameStartDate.day);
        // The offset is in game-time seconds, not days, so 750 advances one day; this version
        // ignores GameTime and measures from the start date.
        double advance = offset * (86400f / SECONDS_PER_DAY);
        startDate = startDate.AddSeconds(advance);
        return startDate;
    }

    public static GameData QuickSave()
    {
        // Player.PlayerShip is dereferenced, so it must exist; only a living ship is saved.
        if (!Player.PlayerShip.IsAlive)
        {
            Debug.LogError("Can't save while dead");
            return null;
        }

        Instance._gameData = Instance.GetSaveData();

        var year1970 = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
        // Seconds since 1970 UTC, truncated to int, which gives each quick save a name that
        // differs by the second.
        int secondsSinceEpoch = (int)(System.DateTime.UtcNow - year1970).TotalSeconds;

        string shipName = Instance._gameData.playerData.shipName;
        if (string.IsNullOrEmpty(shipName))
        {
            shipName = "Unknown Vessel";
        }
        // Keeps letters, digits, spaces and hyphens; for example, "Star*Fox!" becomes "StarFox".
        Regex rgx = new Regex("[^a-zA-Z0-9 -]");
        shipName = rgx.Replace(shipName, string.Empty);
        
        
        string saveName = "QUICKSAVE_" + secondsSinceEpoch;
        // The hint shows the cleaned ship name followed by the local month-day and hour:minute.
        string saveHint = shipName + ": " + System.DateTime.Now.ToString("MM-dd HH:mm");
        
        MetaManager.SaveGame(Instance._gameData, saveName, saveHint);
        MetaManager.ConditionalSaveRemove();
        
        Manager<GameUIManager>.Instance.saveIcon.GameSaved();

        return Instance._gameData;
    }

    public static void QuickLoad()
    {
        // Loads only if the last quick save has player and ship data; otherwise a warning is
        // logged and the current game is left untouched.
        GameData lastSave = MetaManager.LastQuickSave;
    
        if (lastSave == null)
        {
            Debug.LogWarning("No quick save");
            return;
        }

        if (lastSave.playerData == null)
        {
            Debug.LogWarning("No player data");
            return;
        }

        if (lastSave.playerData.playerShipData == null)
        {
            Debug.LogWarning("No player ship data");
            return;
        }

        Instance.LoadFromData(lastSave);
    }

    public static GameTransition StartTransition(GameTransition transitionPrefab)
    {
        // Only one transition may exist at a time: callers get null and must handle it, and
        // ClearTransition has to run before the next one can start.
        if (Instance._transition != null) {
            Debug.LogError("Transition already in progress");
            return null;
        }

        Instance._transition = Instantiate(transitionPrefab);
        return Instance._transition;
    }
    
    public static void ClearTransition()
    {
        Instance._transition = null;
    }

    private void Awake() {
        // Any duplicate manager deactivates itself, so only the singleton instance runs.
        if (this != Instance) {
            gameObject.SetActive(false);
            return;
        }

        // If a sector is already placed in the scene, its id becomes the starting sector.
        GameSector sector = FindObjectOfType<GameSector>();
        if (sector != null)
        {
            startSector = sector.SectorId;
        }
        
        unpausedTimeScale = Time.timeScale;
    }

    private void Update()
    {
        if (IsPaused) {
            // Eases down at 2 per real second and then snaps to 0 below 0.1; from a scale of 1
            // this takes about 0.45 s.
            Time.timeScale = Mathf.MoveTowards(Time.timeScale, 0f, Time.unscaledDeltaTime * 2f);
            if (Time.timeScale < 0.1f) {
                Time.timeScale = 0f;
            }
            
        } else {
            // Closes 10% of the remaining gap each frame, so the speed of the approach depends on
            // frame rate.
            Time.timeScale = Mathf.Lerp(Time.timeScale, unpausedTimeScale, 0.1f);
            if (_transition is GatewayTransition) {
                // Game time uses scaled delta, so it slows with timeScale and stops once a pause
                // has reached 0.
                _gameTime += Time.deltaTime * WARP_TIME_SCALE;
            } else {
                _gameTime += Time.deltaTime;
            }

        }

        // Counted even while paused.
        _elapsedTime += Time.unscaledDeltaTime;
    }

    private void LateUpdate()
    {
        // Runs after all Update calls, so the world, camera and environment update once per frame
        // in this order.
        Manager<GameWorld>.Instance.OrderedUpdate();
        Manager<Player>.Instance.cameraController.OrderedUpdate();
        Manager<EnvironmentManager>.Instance.OrderedUpdate();
    }

    public override void Init()
    {
        Manager<GameWorld>.Instance.Init();
        Manager<InteractionManager>.Instance.Init();
        Manager<GameUIManager>.Instance.Init();
        Manager<TechnologyManager>.Instance.Init();
        Manager<TeamManager>.Instance.Init();
        Manager<MissionManager>.Instance.Init();
        Manager<ConversationManager>.Instance.Init();
        Manager<DiscoveryManager>.Instance.Init();
        Manager<AnomalyManager>.Instance.Init();
        Manager<PoolingManager>.Instance.Init();
        Manager<Shipbuilder>.Instance.Init();
        Manager<MapManager>.Instance.Init();
        Manager<SoundManager>.Instance.Init();
        Manager<EncounterManager>.Instance.Init();
        Manager<Player>.Instance.Init();
        Manager<ModManager>.Instance.Init();
    }

    public bool TryQuickSave()
    {
         // The checks run in order: the first blocking condition shows a 5-second prompt and the
         // method returns false, and the game is saved only when none applies.
         if (Player.InCombat)
        {
            Manager<GameUIManager>.Instance.technicalPrompt.ShowPrompt(
                "Cannot Save: Hostiles Near", 5f);
        }
        else if (GameManager.Transition != null)
        {
            Manager<GameUIManager>.Instance.technicalPrompt.ShowPrompt(
                "Cannot Save during transition", 5f);
        }
        else if (Manager<GameUIManager>.Instance.stationScreen.StationOpen)
        {
            Manager<GameUIManager>.Instance.technicalPrompt.ShowPrompt(
                "Cannot Save, Exit Station First", 5f);
        }
        else if (InteractionManager.InInteraction) {
            Manager<GameUIManager>.Instance.technicalPrompt.ShowPrompt(
                "Cannot save during interaction", 5f);
        }
        else if (Manager<GameWorld>.Exists && GameWorld.PlayerSector != null && GameWorld.PlayerSector.universe == "eos")
        {
            // Saving is refused while the player's sector is in the "eos" universe.
            Manager<GameUIManager>.Instance.technicalPrompt.ShowPrompt(
            "Cannot save here", 5f);
        }
        else
        {
            QuickSave();
            return true;
        }

        return false;
    }

    public void TryQuickLoad()
    {
        // The prompt only informs; QuickLoad is still called and returns with its own warning when
        // no save exists.
        if (MetaManager.LastQuickSave == null) {
            Manager<GameUIManager>.Instance.technicalPrompt.ShowPrompt("No Quicksave Found", 5f);
        }

        QuickLoad();
    }

    public GameData GetSaveData()
    {
        
        
        // Reusing the existing _gameData keeps fields not written below, such as initialSeed, from
        // the previous snapshot.
        if(_gameData == null) {
            _gameData = new GameData();
        }

        _gameData.SetTimestamp();
        _gameData.saved = true;
        _gameData.gameVersion = Manager<MetaManager>.Instance.gameVersion;
        
        _gameData.saveHintImage = _saveHintImage;
        
        _gameData.gameTime = _gameTime;
        _gameData.totalAnomalies = _totalAnomalies;
        _gameData.difficulty = _difficulty;
        _gameData.elapsedTime = _elapsedTime;

        _gameData.playerData = Manager<Player>.Instance.GetSaveData();
        _gameData.technologyData = Manager<TechnologyManager>.Instance.GetSaveData();
        
        _gameData.loreData = Manager<LoreManager>.Instance.GetSaveData();
        
        _gameData.missionManagerData = Manager<MissionManager>.Instance.GetSaveData();
        _gameData.interactionData = Manager<InteractionManager>.Instance.GetSaveData();
        
        _gameData.teamData = Manager<TeamManager>.Instance.GetSaveData();

        _gameData.tradeData = Manager<TradeManager>.Instance.GetSaveData();
 
        _gameData.conversationData = Manager<ConversationManager>.Instance.GetSaveData();
        
        _gameData.discoveryData = Manager<DiscoveryManager>.Instance.GetSaveData();
        
        _gameData.logData = Manager<LogManager>.Instance.GetSaveData();
        
        // Sectors are written last, by GameWorld, into the same object.
        GameWorld.SaveSectors(_gameData);
        return _gameData;
    }

    public string GetSaveJson(GameData gameData)
    {
        // Missing ship data is only logged, and the JSON is still produced.
        if (gameData.playerData.playerShipData == null)
        {
            Debug.LogWarning("Game data had no player ship data");

        }

        
        // TypeNameHandling.Auto writes a $type entry wherever the runtime type differs from the
        // declared one, so subclasses stored in fields such as PersistentData lists survive the
        // round trip; GameDataFromJson reads with the same setting.
        return JsonConvert.SerializeObject(
            gameData, Formatting.Indented,
            new JsonSerializerSettings {TypeNameHandling = TypeNameHandling.Auto}
        );
    }

    public void LoadFromData(GameData data)
    {
        _gameData = data;
        // The landmark index is rebuilt before the world is cleared and before any manager loads,
        // so lookups made during loading see the saved landmarks.
        _gameData.RegisterLandmarks();
        
        GameWorld.ClearWorld();
        
        _saveHintImage = data.saveHintImage;
        _gameTime = data.gameTime;
        _totalAnomalies = data.totalAnomalies;
        Difficulty = data.difficulty;
        _elapsedTime = data.elapsedTime;

        // The old ship, pooled objects and everything under transients are destroyed before the
        // managers load the new state.
        if (Player.PlayerShip != null) {
            Destroy(Player.PlayerShip.gameObject);
            Player.PlayerShip = null;
        }

        PoolingManager.Reset();
        
        foreach(Transform child in Instance.transients) {
            Destroy(child.gameObject);
        }

        // The log, the map and then each manager load in this fixed order.
        Manager<LogManager>.Instance.LoadFromData(data.logData);
        
        MapManager.LoadFromGameData(data);
        Manager<Player>.Instance.LoadFromData(data.playerData);
        Manager<TechnologyManager>.Instance.LoadFromData(data.technologyData);
        Manager<LoreManager>.Instance.LoadFromData(data.loreData);
        Manager<MissionManager>.Instance.LoadFromData(data.missionManagerData);
        Manager<InteractionManager>.Instance.LoadFromData(data.interactionData);
        Manager<TeamManager>.Instance.LoadFromData(data.teamData);
        Manager<TradeManager>.Instance.LoadFromData(data.tradeData);
        Manager<ConversationManager>.Instance.LoadFromData(data.conversationData);
        Manager<DiscoveryManager>.Instance.LoadFromData(data.discoveryData);
        
        // Entering IN_GAME unpauses the game and restores the HUD preference.
        Context = GameContext.IN_GAME;
        
    }

    public GameData GameDataFromJson(string json)
    {
        if (!string.IsNullOrWhiteSpace(json))
        {
            // The whole token tree is checked before any object is created, and a disallowed $type
            // throws, so nothing is returned. Empty or blank text skips the check and goes
            // straight to DeserializeObject.
            CheckSaveTypes(JToken.Parse(json));
        }
        return JsonConvert.DeserializeObject<GameData>(json,
            new JsonSerializerSettings {TypeNameHandling = TypeNameHandling.Auto});
    }

    private static void CheckSaveTypes(JToken token)
    {
        // Only objects that have a $type key are checked; a value that is not a string, or a name
        // Type.GetType cannot resolve, counts as not allowed.
        if (token is JObject obj && obj.TryGetValue("$type", out JToken typeToken))
        {
            string typeName = (typeToken as JValue)?.Value as string;
            System.Type type = typeName == null ? null : System.Type.GetType(typeName, false);
            if (type == null || !IsSaveType(type))
            {
                throw new JsonSerializationException("Type not allowed in save data: " + typeToken);
            }
        }

        // Recurses into every child token, including properties and array items, so nested $type
        // entries are checked too.
        foreach (JToken child in token.Children())
        {
            CheckSaveTypes(child);
        }
    }

    /// <summary>
    /// Allows primitives, string, arrays of allowed types, generics whose definition is in
    /// System.Collections.Generic or in GameData's assembly and whose arguments are all allowed,
    /// and any non-generic type from GameData's assembly. For example, List&lt;StarData&gt; passes,
    /// while System.Uri does not.
    /// </summary>
    private static bool IsSaveType(System.Type type)
    {
        if (type.IsArray)
        {
            return IsSaveType(type.GetElementType());
        }

        if (type.IsPrimitive || type == typeof(string))
        {
            return true;
        }

        if (type.IsGenericType)
        {
            System.Type definition = type.GetGenericTypeDefinition();
            if (definition.Namespace != "System.Collections.Generic" && definition.Assembly != typeof(GameData).Assembly)
            {
                return false;
            }

            foreach (System.Type arg in type.GetGenericArguments())
            {
                if (!IsSaveType(arg))
                {
                    return false;
                }
            }

            return true;
        }

        return type.Assembly == typeof(GameData).Assembly;
    }
    
    private IEnumerator DelayedGameOver(float delay, string title = null, string description = null)
    {
        // WaitForSeconds uses scaled time, so the delay does not advance while Time.timeScale is
        // 0.
        yield return new WaitForSeconds(delay);
        
        // EndGame due to Game Over state
        Manager<GameUIManager>.Instance.gameOverPanel.Show(title, description);
        // Clearing the flag lets GameOver be triggered again.
        gameOver = false;
        yield break;
    }
}
