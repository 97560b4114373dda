using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Rules saving and loading rest on: old quicksaves are pruned, and a save from an incompatible
/// version is refused.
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
}
