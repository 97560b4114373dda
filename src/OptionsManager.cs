using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Holds the player's options and opens the options menu. Every change is written at once to
/// PlayerPrefs (key "options", one JSON object), so the options are the same on the next run; the
/// saved volumes and audio source count are handed to SoundManager at Start.
/// </summary>
public class OptionsManager : Manager<OptionsManager>
{
	private const string PrefsKey = "options";

	/// <summary>
	/// The one options menu, shown from the title screen and in game.
	/// </summary>
	public OptionsMenu optionsMenu;

	/// <summary>
	/// What is kept in PlayerPrefs; the initial values are the defaults.
	/// </summary>
	private class OptionValues
	{
		public float masterVolume = 1f;
		public float musicVolume = 1f;
		public float gameVolume = 1f;
		public float uiVolume = 1f;
		public int maxAudioSources = 10;
		public float parallaxDensity = 1f;
		public bool controllerDisable;
		public float cruiseDelay = 2f;
		public float gameZoomSpeed = 1f;
		public float mapZoomSpeed = 1f;
		public float zoomScaleTime = 0.5f;
		public bool warpAutoSaveDisable;
		public List<InputEntry> playerInputs = new List<InputEntry>();
	}

	private OptionValues _values;

	/// <summary>
	/// Read from PlayerPrefs on first use.
	/// </summary>
	private static OptionValues Values
	{
		get
		{
			if (Instance._values == null)
			{
				if (PlayerPrefs.HasKey(PrefsKey))
				{
					Instance._values = JsonConvert.DeserializeObject<OptionValues>(PlayerPrefs.GetString(PrefsKey));
				}
				else
				{
					Instance._values = new OptionValues();
				}
			}

			return Instance._values;
		}
	}

	/// <summary>
	/// When true, gamepad input is never detected.
	/// </summary>
	public static bool ControllerDisable
	{
		get { return Values.controllerDisable; }
		set { Values.controllerDisable = value; Save(); }
	}

	/// <summary>
	/// Seconds of gamepad steering before auto-thrust engages; 0 turns it off.
	/// </summary>
	public static float CruiseDelay
	{
		get { return Values.cruiseDelay; }
		set { Values.cruiseDelay = value; Save(); }
	}

	public static float GameZoomSpeed
	{
		get { return Values.gameZoomSpeed; }
		set { Values.gameZoomSpeed = value; Save(); }
	}

	public static float MapZoomSpeed
	{
		get { return Values.mapZoomSpeed; }
		set { Values.mapZoomSpeed = value; Save(); }
	}

	/// <summary>
	/// Seconds the camera takes to ease to a new zoom height.
	/// </summary>
	public static float ZoomScaleTime
	{
		get { return Values.zoomScaleTime; }
		set { Values.zoomScaleTime = value; Save(); }
	}

	/// <summary>
	/// Size of SoundManager's audio source pool, built when a game starts.
	/// </summary>
	public static int MaxAudioSources
	{
		get { return Values.maxAudioSources; }
		set
		{
			Values.maxAudioSources = value;
			Save();
			if (Manager<SoundManager>.Exists)
			{
				Manager<SoundManager>.Instance.maxAudioSources = value;
			}
		}
	}

	public static float ParallaxDensity
	{
		get { return Values.parallaxDensity; }
		set { Values.parallaxDensity = value; Save(); }
	}

	/// <summary>
	/// When true, no autosave is made after a warp.
	/// </summary>
	public static bool WarpAutoSaveDisable
	{
		get { return Values.warpAutoSaveDisable; }
		set { Values.warpAutoSaveDisable = value; Save(); }
	}

	/// <summary>
	/// The player's key bindings (InputMapper lays them over its defaults); empty until the player
	/// rebinds a key.
	/// </summary>
	public static List<InputEntry> PlayerInputs
	{
		get { return Values.playerInputs; }
		set { Values.playerInputs = value; Save(); }
	}

	public static void ShowOptions()
	{
		Instance.optionsMenu.Show();
	}

	public void OnMasterChange(float value)
	{
		SoundManager.MasterVolume = value;
		Values.masterVolume = value;
		Save();
	}

	public void OnMusicChange(float value)
	{
		SoundManager.MusicVolume = value;
		Values.musicVolume = value;
		Save();
	}

	public void OnGameChange(float value)
	{
		SoundManager.GameVolume = value;
		Values.gameVolume = value;
		Save();
	}

	public void OnUIChange(float value)
	{
		SoundManager.UIVolume = value;
		Values.uiVolume = value;
		Save();
	}

	/// <summary>
	/// Only options saved by an earlier run are applied; otherwise the mixer keeps its own levels.
	/// </summary>
	private void Start()
	{
		if (!PlayerPrefs.HasKey(PrefsKey) || !Manager<SoundManager>.Exists)
		{
			return;
		}

		SoundManager.MasterVolume = Values.masterVolume;
		SoundManager.MusicVolume = Values.musicVolume;
		SoundManager.GameVolume = Values.gameVolume;
		SoundManager.UIVolume = Values.uiVolume;
		Manager<SoundManager>.Instance.maxAudioSources = Values.maxAudioSources;
	}

	private static void Save()
	{
		PlayerPrefs.SetString(PrefsKey, JsonConvert.SerializeObject(Values));
	}
}
