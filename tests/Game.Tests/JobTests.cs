using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The jobs that work from the start, driven as a player drives the program: the title screen
/// comes up, and a new game begins from it.
/// </summary>
public class JobTests
{
	private static readonly string[] NewGame =
	{
		"frames 90", "send MainMenu NewGame", "frames 5",
		"set NameField Ada Lovelace", "set ShipField Dawn Treader", "set DifficultySlider 1",
		"send NewGameMenu NewGame", "frames 180",
	};

	private static bool ContinueEnabled()
	{
		return GameObject.Find("ContinueButton").GetComponent<Button>().interactable;
	}

	/// <summary>
	/// The main menu shows after a second; Continue is interactable only when the last save was made
	/// by a compatible version.
	/// </summary>
	[Fact]
	public void TitleScreen_ShowsTheMainMenu_ContinueOnlyWithACompatibleSave()
	{
		string saves = Path.Combine(Path.GetTempPath(), "host-test-" + Guid.NewGuid().ToString("N"));
		try
		{
			using (var game = new Harness(saves).Run("frames 90"))
			{
				string screen = game.Screen();
				Assert.Contains("NewGameButton/Label: New Game", screen);
				Assert.Contains("ContinueButton/Label: Continue", screen);
				Assert.Contains("QuitButton/Label: Quit", screen);
				Assert.Contains("LanguageDropdown/Label: English", screen);
				Assert.Contains("Panel/News: Headquarters", screen);
				Assert.False(ContinueEnabled());
				Assert.Equal(string.Empty, game.Faults());
				MetaManager.SaveGame(new GameData { gameVersion = "1.0.7", playerData = new PlayerData() }, "SLOT_1", "Dawn: 01-01 00:00");
			}
			using (var game = new Harness(saves).Run("frames 90"))
			{
				Assert.True(ContinueEnabled());
				MetaManager.SaveGame(new GameData { gameVersion = "0.9.0", playerData = new PlayerData() }, "SLOT_2", "Old: 01-01 00:00");
			}
			using (var game = new Harness(saves).Run("frames 90"))
			{
				Assert.False(ContinueEnabled());
			}
		}
		finally
		{
			if (Directory.Exists(saves))
			{
				Directory.Delete(saves, true);
			}
		}
	}

	/// <summary>
	/// New game with a commander, a ship name and a difficulty: the universe comes from the
	/// creator's seed, the player's ship stands in the first sector with those names, and the game
	/// runs.
	/// </summary>
	[Fact]
	public void NewGame_BeginsInTheFirstSectorWithTheChosenNamesAndDifficulty()
	{
		using (var game = new Harness().Run(NewGame))
		{
			GameData data = GameManager.GameData;
			Assert.Equal(Manager<MetaManager>.Instance.gameCreator.seed, data.initialSeed);
			Assert.Equal(2, data.sectors.Count);
			Assert.Equal(data.sectors[0].SectorId, GameWorld.PlayerSector.SectorId);
			Assert.Equal(data.sectors[0].SectorId, GameWorld.PlayerCoordinates.GetSectorId());
			Assert.NotNull(Player.PlayerShip);
			Assert.NotNull(GameWorld.GetPersistent("KITE_STATION"));
			Assert.Equal("Ada Lovelace", Player.Instance.playerName);
			Assert.Equal("Dawn Treader", Player.Instance.shipName);
			Assert.Equal(2f, GameManager.Difficulty);
			Assert.Equal(GameManager.GameContext.IN_GAME, GameManager.Context);

			game.Run("key W 60", "frames 120");
			Assert.Equal(string.Empty, game.Faults());
		}
	}

	/// <summary>
	/// A note put on the map left of and below the home sector's corner lies in the sector there,
	/// within its bounds.
	/// </summary>
	[Fact]
	public void MapNote_PastTheHomeSectorsCornerLiesInTheSectorThere()
	{
		using (var game = new Harness().Run(NewGame))
		{
			game.Run("key M", "frames 120", "mouse 700 300", "frames 2", "button 1", "frames 30");
			SuperCoordinates where = LogManager.LogItems.Find(item => item.logType == LogItemType.PLAYER_NOTE).coordinates;
			Assert.Equal(-1, where.uX);
			Assert.Equal(-1, where.uZ);
			Assert.False(where.OutOfSector);
		}
	}

	/// <summary>
	/// A difficulty past the slider's end (one an earlier run left stored, or typed past the end)
	/// is clamped by the menu to the end, and the label names that difficulty.
	/// </summary>
	[Fact]
	public void NewGameMenu_ClampsADifficultyPastTheSlidersEnd()
	{
		using (var game = new Harness())
		{
			PlayerPrefs.SetInt("difficulty", 7);
			game.Run("frames 90", "send MainMenu NewGame", "frames 5");
			Assert.Contains("Panel/DifficultyLabel: Brutal", game.Screen());
			Assert.Equal(2, PlayerPrefs.GetInt("difficulty"));

			game.Run("set DifficultySlider -9");
			Assert.Contains("Panel/DifficultyLabel: Explorer", game.Screen());
			game.Run("send NewGameMenu NewGame");
			Assert.Equal(0.1f, Manager<MetaManager>.Instance.gameCreator.startPrefs.difficulty);
		}
	}
}
