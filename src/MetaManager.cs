using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Lives for the whole run (its object is kept across scene loads): enters the game from the title
/// screen, returns to the title or rolls the credits, and keeps the save files.
///
/// Scenes, registered by these names: TITLE_SCENE (title screen), GAME_SCENE (GameManager and the
/// other game managers), CREDITS_SCENE (Endgame).
///
/// Saves are under Application.persistentDataPath + "/saves": "&lt;slotId&gt;.json" holds
/// GameManager's save JSON, "&lt;slotId&gt;.meta" the slot's SaveMeta.
/// </summary>
public class MetaManager : Manager<MetaManager>
{
	public const string TITLE_SCENE = "Title";
	public const string GAME_SCENE = "Game";
	public const string CREDITS_SCENE = "Credits";

	/// <summary>
	/// Slot ids GameManager.QuickSave gives its saves.
	/// </summary>
	public const string QUICKSAVE_PREFIX = "QUICKSAVE_";
	/// <summary>
	/// ConditionalSaveRemove keeps this many quicksaves, the newest ones.
	/// </summary>
	public const int MAX_QUICKSAVES = 5;

	private const string SAVE_FOLDER = "saves";
	private const string DATA_EXTENSION = ".json";
	private const string META_EXTENSION = ".meta";

	public string gameVersion;
	/// <summary>
	/// Must survive the switch to the game scene with this object (e.g. a child of it).
	/// </summary>
	public GameCreator gameCreator;
	/// <summary>
	/// Full-screen color overlay used by every transition; must survive scene loads like this object.
	/// </summary>
	public MaskCanvas maskCanvas;
	/// <summary>
	/// What a new game starts with (ship, technologies, lore, missions, research points); the
	/// title scene sets it.
	/// </summary>
	public PlayerStartState playerStartState;

	private bool _enterPending;
	private GameData _pendingData;
	private GameManager _saveFormat;

	private static string SaveFolder => Path.Combine(Application.persistentDataPath, SAVE_FOLDER);

	/// <summary>
	/// Newest quicksave, or null when there is none or it can't be loaded.
	/// </summary>
	public static GameData LastQuickSave
	{
		get
		{
			foreach (SaveMeta meta in GetGameSaves())
			{
				if (meta.slotId.StartsWith(QUICKSAVE_PREFIX))
				{
					return GetSaveData(meta.slotId);
				}
			}

			return null;
		}
	}

	/// <summary>
	/// GameManager's JSON reading and writing: the game scene's GameManager, or outside the game
	/// scene (the title screen loads saves) an inactive one kept under this object for the purpose.
	/// </summary>
	private static GameManager SaveFormat
	{
		get
		{
			if (Manager<GameManager>.Exists)
			{
				return Manager<GameManager>.Instance;
			}

			MetaManager meta = Instance;
			if (meta._saveFormat == null)
			{
				GameObject holder = new GameObject("Save Format");
				holder.SetActive(false);
				holder.transform.parent = meta.transform;
				meta._saveFormat = holder.AddComponent<GameManager>();
			}

			return meta._saveFormat;
		}
	}

	/// <summary>
	/// A second MetaManager arrives each time the scene that holds it is loaded again; the first one
	/// stays.
	/// </summary>
	private void Awake()
	{
		if (this != Instance)
		{
			Destroy(gameObject);
			return;
		}

		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Started without a game scene, the program is at the title screen.
	/// </summary>
	private void Start()
	{
		if (!Manager<GameManager>.Exists)
		{
			GameManager.Context = GameManager.GameContext.START_MENU;
		}
	}

	/// <summary>
	/// Null starts a new game from gameCreator.startPrefs, anything else continues that save. The
	/// game scene is loaded through the title screen's EnterGameWorldTransition (or directly
	/// without one); the game begins when the scene is ready.
	/// </summary>
	public static void EnterGame(GameData data)
	{
		MetaManager meta = Instance;

		if (data == null)
		{
			// Remembered for the next new game form.
			PlayerPrefs.SetString("playerName", meta.gameCreator.startPrefs.playerName);
			PlayerPrefs.SetString("shipName", meta.gameCreator.startPrefs.shipName);
		}

		meta._pendingData = data;
		meta._enterPending = true;

		SceneTransition transition = FindObjectOfType<EnterGameWorldTransition>();
		if (transition == null)
		{
			transition = new GameObject("Scene Transition").AddComponent<SceneTransition>();
		}
		transition.StartTransition(GAME_SCENE);
	}

	/// <summary>
	/// Back to the title screen, fading through black.
	/// </summary>
	public static void MainMenu()
	{
		Instance.LeaveGame(TITLE_SCENE);
	}

	/// <summary>
	/// Rolls the end credits, fading through black.
	/// </summary>
	public static void EndGame()
	{
		Instance.LeaveGame(CREDITS_SCENE);
	}

	/// <summary>
	/// Writes the game data and its SaveMeta; a slot with the same name is overwritten.
	/// </summary>
	public static void SaveGame(GameData data, string saveName, string saveHint)
	{
		Directory.CreateDirectory(SaveFolder);
		File.WriteAllText(DataPath(saveName), SaveFormat.GetSaveJson(data));

		SaveMeta meta = new SaveMeta();
		meta.slotId = saveName;
		meta.saveName = saveHint;
		meta.gameVersion = data.gameVersion;
		meta.timestamp = System.DateTime.Now.Ticks;
		meta.saveHintImage = data.saveHintImage;
		File.WriteAllText(MetaPath(saveName), JsonConvert.SerializeObject(meta, Formatting.Indented));

		Debug.Log("Saved game " + saveName);
	}

	/// <summary>
	/// Every save slot, newest first.
	/// </summary>
	public static List<SaveMeta> GetGameSaves()
	{
		List<SaveMeta> saves = new List<SaveMeta>();
		if (!Directory.Exists(SaveFolder))
		{
			return saves;
		}

		foreach (string file in Directory.GetFiles(SaveFolder, "*" + META_EXTENSION))
		{
			SaveMeta meta = JsonConvert.DeserializeObject<SaveMeta>(File.ReadAllText(file));
			if (meta != null)
			{
				saves.Add(meta);
			}
		}

		saves.Sort((x, y) => y.timestamp.CompareTo(x.timestamp));
		return saves;
	}

	/// <summary>
	/// Null when the slot doesn't exist, was saved by a version this one can't load, or its data is
	/// refused by GameManager.GameDataFromJson (a type that is not allowed, or broken JSON).
	/// </summary>
	public static GameData GetSaveData(string slotId)
	{
		if (string.IsNullOrEmpty(slotId) || !File.Exists(DataPath(slotId)))
		{
			Debug.LogWarning("No saved game " + slotId);
			return null;
		}

		if (File.Exists(MetaPath(slotId)))
		{
			SaveMeta meta = JsonConvert.DeserializeObject<SaveMeta>(File.ReadAllText(MetaPath(slotId)));
			if (!Version.IsCompatible(Instance.gameVersion, meta.gameVersion))
			{
				Debug.LogWarning("Saved game " + slotId + " is from version " + meta.gameVersion + ", which " + Instance.gameVersion + " can't load");
				return null;
			}
		}

		try
		{
			return SaveFormat.GameDataFromJson(File.ReadAllText(DataPath(slotId)));
		}
		catch (JsonException e)
		{
			Debug.LogError("Saved game " + slotId + " could not be read: " + e.Message);
			return null;
		}
	}

	/// <summary>
	/// Newest slot, or null without saves.
	/// </summary>
	public static string GetLastSaveId()
	{
		List<SaveMeta> saves = GetGameSaves();
		return saves.Count > 0 ? saves[0].slotId : null;
	}

	/// <summary>
	/// Version that wrote the newest slot, or null without saves.
	/// </summary>
	public static string GetLastSaveVersion()
	{
		List<SaveMeta> saves = GetGameSaves();
		return saves.Count > 0 ? saves[0].gameVersion : null;
	}

	public static void DeleteSave(string slotId)
	{
		File.Delete(DataPath(slotId));
		File.Delete(MetaPath(slotId));
	}

	/// <summary>
	/// Deletes all but the newest MAX_QUICKSAVES quicksaves; other saves are kept.
	/// </summary>
	public static void ConditionalSaveRemove()
	{
		int kept = 0;
		foreach (SaveMeta meta in GetGameSaves())
		{
			if (!meta.slotId.StartsWith(QUICKSAVE_PREFIX))
			{
				continue;
			}

			if (kept < MAX_QUICKSAVES)
			{
				kept++;
			}
			else
			{
				Debug.Log("Removing old quicksave " + meta.slotId);
				DeleteSave(meta.slotId);
			}
		}
	}

	/// <summary>
	/// Called by SceneTransition once a scene is up. In the game scene a pending EnterGame begins:
	/// the game managers are initialised, a new game is created when there is no save data (the
	/// names chosen on the new game form go to the player), and the data is loaded, which puts the
	/// game in play; a new game then gets playerStartState. The title and credits run at normal
	/// speed whatever the game left behind.
	/// </summary>
	public void SceneReady(string sceneName)
	{
		if (sceneName != GAME_SCENE)
		{
			Time.timeScale = 1f;
			return;
		}

		if (!_enterPending)
		{
			return;
		}

		GameData data = _pendingData;
		_pendingData = null;
		_enterPending = false;

		Manager<GameManager>.Instance.Init();
		bool newGame = data == null;
		if (newGame)
		{
			data = gameCreator.CreateGame();
		}

		// GameCreator returns a game without a player ship when it made no sectors.
		if (data.playerData?.playerShipData == null)
		{
			Debug.LogError("Game data has no player ship, returning to the title screen");
			MainMenu();
			return;
		}

		if (newGame)
		{
			data.playerData.playerName = gameCreator.startPrefs.playerName;
			data.playerData.shipName = gameCreator.startPrefs.shipName;
		}

		Manager<GameManager>.Instance.LoadFromData(data);
		if (newGame && playerStartState != null)
		{
			StartState(playerStartState);
		}
		else if (!newGame)
		{
			// A new game's first mission lifts the transition's black mask; a save's missions are
			// past that point.
			maskCanvas.SetColor(Color.clear, 1f);
		}
	}

	/// <summary>
	/// Hands a new game its start: the ship blueprint built onto the player ship (if set), the
	/// technologies to the player team, the lore told, the research points added and the missions
	/// activated.
	/// </summary>
	private static void StartState(PlayerStartState start)
	{
		if (start.ship != null)
		{
			Shipbuilder.BuildShipFromBlueprint(Player.PlayerShip, start.ship);
		}
		foreach (Technology technology in start.technologies)
		{
			TechnologyManager.AddTech(Player.Team, technology);
		}
		foreach (Lore lore in start.lore)
		{
			LoreManager.TellPlayer(lore);
		}
		Player.ResearchPoints += start.researchPoints;
		foreach (MissionGraph mission in start.missions)
		{
			mission.Activate();
		}
	}

	private void LeaveGame(string sceneName)
	{
		if (Manager<GameManager>.Exists)
		{
			GameManager.Context = GameManager.GameContext.START_MENU;
		}

		FadeSceneTransition transition = new GameObject("Scene Transition").AddComponent<FadeSceneTransition>();
		transition.fadeColor = Color.black;
		transition.StartTransition(sceneName);
	}

	private static string DataPath(string slotId)
	{
		return Path.Combine(SaveFolder, slotId + DATA_EXTENSION);
	}

	private static string MetaPath(string slotId)
	{
		return Path.Combine(SaveFolder, slotId + META_EXTENSION);
	}
}
