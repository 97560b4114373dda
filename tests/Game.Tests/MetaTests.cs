using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Rules the title screen, save, load and options rest on: save slots round-trip (listed newest
/// first, loaded, deleted), old quicksaves are pruned, a save from an incompatible version is
/// refused, options survive a restart, and the end credits are a scene switch that the meta object
/// survives.
/// </summary>
[Collection("Engine")]
public class MetaTests
{
	private const string Version = "1.4.0";

	private static MetaManager Boot()
	{
		EngineLoop.Reset();
		string folder = Path.Combine(Path.GetTempPath(), "meta-tests-" + System.Guid.NewGuid().ToString("N"));
		Application.persistentDataPath = folder;
		return StartMeta();
	}

	/// <summary>
	/// The long-lived meta object, as the host builds it (inspector data set before Awake).
	/// </summary>
	private static MetaManager StartMeta()
	{
		var root = new GameObject("Meta");
		root.SetActive(false);
		root.AddComponent<GameTaskManager>();
		MetaManager meta = root.AddComponent<MetaManager>();
		meta.gameVersion = Version;
		var mask = new GameObject("Mask");
		mask.transform.parent = root.transform;
		meta.maskCanvas = mask.AddComponent<MaskCanvas>();
		meta.maskCanvas.image = mask.AddComponent<Image>();
		root.AddComponent<OptionsManager>();
		root.SetActive(true);
		return meta;
	}

	private static GameData Game(int seed, string version = Version)
	{
		return new GameData { gameVersion = version, initialSeed = seed };
	}

	private static List<string> SlotIds()
	{
		return MetaManager.GetGameSaves().Select(s => s.slotId).ToList();
	}

	[Fact]
	public void Saves_ListNewestFirst_LoadAndDelete()
	{
		Boot();
		MetaManager.SaveGame(Game(11), "SLOT_A", "Alpha: 01-02 10:00");
		MetaManager.SaveGame(Game(22), "SLOT_B", "Beta: 01-02 10:05");

		Assert.Equal(new[] { "SLOT_B", "SLOT_A" }, SlotIds());
		Assert.Equal("Beta: 01-02 10:05", MetaManager.GetGameSaves()[0].saveName);
		Assert.Equal("SLOT_B", MetaManager.GetLastSaveId());
		Assert.Equal(11, MetaManager.GetSaveData("SLOT_A").initialSeed);

		MetaManager.DeleteSave("SLOT_B");

		Assert.Equal(new[] { "SLOT_A" }, SlotIds());
		Assert.Null(MetaManager.GetSaveData("SLOT_B"));
	}

	[Fact]
	public void ConditionalSaveRemove_KeepsOnlyTheNewestQuicksaves()
	{
		Boot();
		MetaManager.SaveGame(Game(0), "MANUAL", "Manual");
		for (int i = 1; i <= MetaManager.MAX_QUICKSAVES + 2; i++)
		{
			MetaManager.SaveGame(Game(i), MetaManager.QUICKSAVE_PREFIX + i, "Quick " + i);
		}

		MetaManager.ConditionalSaveRemove();

		List<string> left = SlotIds();
		Assert.Equal(MetaManager.MAX_QUICKSAVES + 1, left.Count);
		Assert.Contains("MANUAL", left);
		Assert.DoesNotContain(MetaManager.QUICKSAVE_PREFIX + 1, left);
		Assert.DoesNotContain(MetaManager.QUICKSAVE_PREFIX + 2, left);
		Assert.Equal(MetaManager.MAX_QUICKSAVES + 2, MetaManager.LastQuickSave.initialSeed);
	}

	[Fact]
	public void SaveFromAnIncompatibleVersion_IsRefused()
	{
		MetaManager meta = Boot();
		MetaManager.SaveGame(Game(5, "1.4.7"), "PATCH", "Patch");
		MetaManager.SaveGame(Game(6, "1.3.9"), "OLD", "Old");

		// The main menu's Continue button is enabled by this check on the last save.
		Assert.False(global::Version.IsCompatible(meta.gameVersion, MetaManager.GetLastSaveVersion()));
		Assert.Null(MetaManager.GetSaveData("OLD"));
		Assert.Equal(5, MetaManager.GetSaveData("PATCH").initialSeed);
	}

	[Fact]
	public void Options_SurviveARestart()
	{
		Boot();
		var sound = new GameObject("Sound");
		sound.SetActive(false);
		sound.AddComponent<SoundManager>().audioMixer = new AudioMixer();
		sound.SetActive(true);
		OptionsManager.CruiseDelay = 4.5f;
		OptionsManager.WarpAutoSaveDisable = true;
		OptionsManager.PlayerInputs = new List<InputEntry> { new InputEntry { action = InputAction.QUICK_SAVE, key1 = KeyCode.F6 } };
		Manager<OptionsManager>.Instance.OnMasterChange(0.5f);

		// A new run: objects gone, PlayerPrefs read again from the file.
		string folder = Application.persistentDataPath;
		EngineLoop.Reset();
		Application.persistentDataPath = folder;
		sound = new GameObject("Sound");
		sound.SetActive(false);
		sound.AddComponent<SoundManager>().audioMixer = new AudioMixer();
		sound.SetActive(true);
		StartMeta();
		EngineLoop.Frame();

		Assert.Equal(4.5f, OptionsManager.CruiseDelay);
		Assert.True(OptionsManager.WarpAutoSaveDisable);
		Assert.Equal(KeyCode.F6, OptionsManager.PlayerInputs.Single(e => e.action == InputAction.QUICK_SAVE).key1);
		Assert.Equal(0.5f, SoundManager.MasterVolume, 3);
	}

	[Fact]
	public void EndGame_SwitchesToTheCreditsScene_AndTheMetaObjectStays()
	{
		MetaManager meta = Boot();
		int creditsBuilt = 0;
		SceneManager.RegisterScene(MetaManager.CREDITS_SCENE, () => { creditsBuilt++; new GameObject("Credits"); });
		var gameObjectInOldScene = new GameObject("Old scene object");

		MetaManager.EndGame();
		EngineLoop.Frame();
		EngineLoop.Frame();

		Assert.Equal(1, creditsBuilt);
		Assert.True(gameObjectInOldScene == null);
		Assert.Same(meta, Manager<MetaManager>.Instance);
		Assert.True(meta != null);
	}
}
