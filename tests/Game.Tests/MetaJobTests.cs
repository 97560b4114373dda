/*
 * Drives the game through Harness, which starts the program, plays command lines such as frames,
 * send, set, key, mouse, button and click, and reads back the screen text and logged faults. The
 * NewGame and Options sequences bring a test to a running game or to the options menu. WithSaves
 * gives several Harness runs one save folder, so a later run sees what an earlier one stored, as a
 * second start of the program would. Near, PlaceShip and ClearSaves set up ship position and save
 * state for the rule tests in the lower half.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The meta jobs driven as a player drives the program: continue, load and delete, save, quick
/// load, the in-game menu, options, key bindings, credits and quit; then the rules they rest on.
/// </summary>
public class MetaJobTests
{
	/// <summary>
	/// Waits 90 frames for the title, opens the new game menu, fills the commander and ship fields
	/// and allows 180 frames for the universe to load; the ship name "Dawn!" is checked against
	/// save names that start with "Dawn: ".
	/// </summary>
	private static readonly string[] NewGame =
	{
		"frames 90", "send MainMenu NewGame", "frames 5",
		"set NameField Ada", "set ShipField Dawn!", "send NewGameMenu NewGame", "frames 180",
	};

	/// <summary>
	/// Opens the options menu from the title; the 30 frames give the menu time to appear before its
	/// fields are set.
	/// </summary>
	private static readonly string[] Options = { "frames 90", "send MainMenu Options", "frames 30" };

	/// <summary>
	/// A save folder that outlives one run of the program (two harnesses share it).
	/// </summary>
	private static void WithSaves(Action<string> runs)
	{
		// A fresh GUID in "N" form keeps each test's folder apart from leftovers of earlier runs.
		string saves = Path.Combine(Path.GetTempPath(), "host-test-" + Guid.NewGuid().ToString("N"));
		// Harness does not delete a folder it was given, so this try/finally removes it even when
		// an assertion inside runs throws.
		try
		{
			runs(saves);
		}
		finally
		{
			// Directory.Delete throws on a missing folder, so the delete is guarded.
			if (Directory.Exists(saves))
			{
				Directory.Delete(saves, true);
			}
		}
	}

	/// <summary>
	/// The id MetaManager reports for the most recent save; the tests compare it with the quicksave
	/// prefix and with the listed slots.
	/// </summary>
	private static string Slot()
	{
		return MetaManager.GetLastSaveId();
	}

	// ---- A4. Continue last save ----

	[Fact]
	public void Continue_EntersTheLastSave()
	{
		// The first run quicksaves and is disposed; the second starts over on the same folder, so
		// Continue must find that save on disk.
		WithSaves(saves =>
		{
			using (var game = new Harness(saves).Run(NewGame).Run("key F5", "frames 5"))
			{
				Assert.StartsWith(MetaManager.QUICKSAVE_PREFIX, Slot());
			}
			using (var game = new Harness(saves).Run("frames 90", "send MainMenu Continue", "frames 240"))
			{
				Assert.Equal(GameManager.GameContext.IN_GAME, GameManager.Context);
				Assert.Equal("Ada", Player.Instance.playerName);
				Assert.Equal("Dawn!", Player.Instance.shipName);
				Assert.NotNull(Player.PlayerShip);
				Assert.Equal(string.Empty, game.Faults());
			}
		});
	}

	// ---- A5. Load / delete saved games ----

	[Fact]
	public void LoadMenu_ListsTheSaves_DeletesTheTickedOne_LoadsTheChosenOne()
	{
		using (var game = new Harness().Run(NewGame))
		{
			// Quicksaves, then leaves through the pause menu; 200 frames let the title scene come
			// back before the load menu is opened.
			game.Run("key F5", "frames 5", "key Escape", "frames 30", "send MenuPanel QuitToMenu", "frames 200");
			string quicksave = Slot();
			// Copies the quicksave's data under slot SPARE with a fixed name, so the menu lists
			// two saves.
			MetaManager.SaveGame(MetaManager.GetSaveData(quicksave), "SPARE", "Spare: 01-01 00:00");

			game.Run("send MainScreen OpenLoadMenu", "frames 30");
			string screen = game.Screen();
			Assert.Contains("SPARE/saveName: Spare: 01-01 00:00", screen);
			// Only the "Dawn: " prefix is checked because the rest of the save name is a time
			// stamp.
			Assert.Contains(quicksave + "/saveName: Dawn: ", screen);
			Assert.Contains(quicksave + "/saveVersion: 1.0.0", screen);
			// Checks list order: SPARE, written later, comes before the quicksave in the screen
			// text.
			Assert.True(screen.IndexOf("SPARE/") < screen.IndexOf(quicksave + "/"));

			// Ticking SPARE's delete toggle and deleting brings up a confirmation; nothing is
			// removed until Confirm.
			game.Run("set SPARE/deleteToggle true", "send LoadGameMenu DeleteSelected", "frames 30");
			Assert.Contains("Delete Saves?", game.Screen());
			game.Run("send ConfirmationDialogue Confirm", "frames 30");
			Assert.Equal(new[] { quicksave }, MetaManager.GetGameSaves().Select(s => s.slotId));
			Assert.DoesNotContain("SPARE/", game.Screen());

			// Clicking the slot selects it for LoadGame; 240 frames allow the save to load.
			game.Run("click " + quicksave, "send LoadGameMenu LoadGame", "frames 240");
			Assert.Equal(GameManager.GameContext.IN_GAME, GameManager.Context);
			Assert.Equal("Dawn!", Player.Instance.shipName);
			Assert.Equal(string.Empty, game.Faults());
		}
	}

	// ---- A6. Save ----

	[Fact]
	public void QuickSaveKey_AndTheMenusSave_WriteASaveNamedAfterTheShip()
	{
		using (var game = new Harness().Run(NewGame))
		{
			game.Run("key F5", "frames 5");
			SaveMeta save = MetaManager.GetGameSaves().Single();
			Assert.StartsWith("Dawn: ", save.saveName);
			// The stored ship name keeps its "!" while the save name starts "Dawn: ".
			Assert.Equal("Dawn!", MetaManager.GetSaveData(save.slotId).playerData.shipName);

			// Removing both files of the quicksave leaves no saves, so the single save counted
			// below is the one the menu wrote.
			File.Delete(Path.Combine(game.SavePath, "saves", save.slotId + ".json"));
			File.Delete(Path.Combine(game.SavePath, "saves", save.slotId + ".meta"));
			game.Run("key Escape", "frames 30", "send MenuPanel Save", "frames 5");
			Assert.Contains("TechnicalPrompt/text: Saving...", game.Screen());
			Assert.Single(MetaManager.GetGameSaves());
			Assert.Equal(string.Empty, game.Faults());
		}
	}

	// ---- A7. Quick load ----

	[Fact]
	public void QuickLoad_PutsTheShipBackWhereItWasSaved()
	{
		using (var game = new Harness().Run(NewGame))
		{
			game.Run("key F5", "frames 5");
			Vector3 saved = Player.PlayerShip.transform.position;
			// W held for 120 frames must move the ship more than 10 units, or the quick load check
			// would prove nothing.
			game.Run("key W 120", "frames 60");
			Assert.True(Vector3.Distance(saved, Player.PlayerShip.transform.position) > 10f);

			game.Run("key F7", "frames 30");
			// After F7 the ship must be back within one unit of the quicksaved position.
			Assert.True(Vector3.Distance(saved, Player.PlayerShip.transform.position) < 1f);
			Assert.Equal(GameManager.GameContext.IN_GAME, GameManager.Context);
			Assert.Equal(string.Empty, game.Faults());
		}
	}

	// ---- A8. In-game menu / pause, and back to the title ----

	[Fact]
	public void Escape_PausesWithTheMenu_ResumeRuns_QuitToMenuReturnsToTheTitle()
	{
		using (var game = new Harness().Run(NewGame))
		{
			game.Run("key Escape", "frames 60");
			Assert.Contains("ResumeButton/Label: Resume", game.Screen());
			Assert.Equal(GameManager.GameContext.MODAL_DIALOG, GameManager.Context);
			// The pause menu stops time entirely.
			Assert.Equal(0f, Time.timeScale);

			game.Run("send MenuPanel Close", "frames 60");
			Assert.DoesNotContain("Resume", game.Screen());
			Assert.Equal(GameManager.GameContext.IN_GAME, GameManager.Context);
			Assert.True(Time.timeScale > 0.99f);

			game.Run("key Escape", "frames 30", "send MenuPanel QuitToMenu", "frames 200");
			Assert.Contains("NewGameButton/Label: New Game", game.Screen());
			// Quitting to the title removes the GameManager and sets the time scale to exactly 1.
			Assert.False(Manager<GameManager>.Exists);
			Assert.Equal(1f, Time.timeScale);
			Assert.Equal(string.Empty, game.Faults());
		}
	}

	// ---- A9. Change options ----

	[Fact]
	public void Options_SetInTheMenu_ReachTheGame_AndPersist()
	{
		WithSaves(saves =>
		{
			using (var game = new Harness(saves).Run(Options))
			{
				// CruiseDelay 0 shows as "Disabled", the ZoomScale slider at 4 is read back as
				// ZoomScaleTime 0.25, and Quality Low gives quality level 1.
				game.Run("set CruiseDelay 0", "set ZoomScale 4", "set WarpAutoSave false", "set MasterVolume 0.5", "set MaxAudio 12", "set Quality Low");
				string screen = game.Screen();
				Assert.Contains("CruiseDelay/Value: Disabled", screen);
				Assert.Contains("MaxAudio/Value: 12", screen);
				Assert.Contains("Quality/Value: Low", screen);
				Assert.Equal(0.25f, OptionsManager.ZoomScaleTime);
				Assert.Equal(1, QualitySettings.GetQualityLevel());
				game.Run("send OptionsMenu Close", "frames 30");
				Assert.DoesNotContain("CruiseDelay", game.Screen());
			}
			// Only 5 frames and no menu: the values below must come from storage at start-up.
			using (var game = new Harness(saves).Run("frames 5"))
			{
				Assert.Equal(0f, OptionsManager.CruiseDelay);
				Assert.Equal(0.25f, OptionsManager.ZoomScaleTime);
				Assert.True(OptionsManager.WarpAutoSaveDisable);
				Assert.Equal(12, OptionsManager.MaxAudioSources);
				// Volume is compared to three decimals.
				Assert.Equal(0.5f, SoundManager.MasterVolume, 3);
				Assert.Equal(1, QualitySettings.GetQualityLevel());
				Assert.Equal(string.Empty, game.Faults());
			}
		});
	}

	// ---- A10. Rebind keys / reset to defaults ----

	[Fact]
	public void Rebind_TheNextKeyPressedIsBound_KeptOnTheNextRun_ResetPutsTheDefaultsBack()
	{
		WithSaves(saves =>
		{
			using (var game = new Harness(saves).Run(Options).Run("send OptionsMenu ShowControls", "frames 30"))
			{
				Assert.Contains("FORWARD/Key1: W", game.Screen());
				// Clicking the FORWARD key button makes it wait; the next key, G, becomes its
				// first binding.
				game.Run("send FORWARD/Key1 OnClick", "frames 2", "key G", "frames 2");
				Assert.Contains("FORWARD/Key1: G", game.Screen());
			}
			using (var game = new Harness(saves).Run(Options).Run("send OptionsMenu ShowControls", "frames 30"))
			{
				// A new run on the same folder reads the binding back from storage.
				Assert.Equal(KeyCode.G, InputMapper.GetMapping(InputAction.FORWARD).key1);
				Assert.Contains("FORWARD/Key1: G", game.Screen());

				// Reset puts W back both on screen and in the stored PlayerInputs.
				game.Run("send ControlsPanel Reset", "frames 2");
				Assert.Contains("FORWARD/Key1: W", game.Screen());
				Assert.Equal(KeyCode.W, OptionsManager.PlayerInputs.Single(e => e.action == InputAction.FORWARD).key1);
				Assert.Equal(string.Empty, game.Faults());
			}
		});
	}

	// ---- A13. Credits ----

	[Fact]
	public void Credits_ShowOverTheTitle_CloseBringsTheMainMenuBack()
	{
		using (var game = new Harness().Run("frames 90", "send MainScreen OpenCredits", "frames 60"))
		{
			string screen = game.Screen();
			Assert.Contains("Content/CreditsText: Made by", screen);
			Assert.DoesNotContain("NewGameButton", screen);

			game.Run("send CreditsMenu Close", "frames 60");
			screen = game.Screen();
			Assert.DoesNotContain("CreditsText", screen);
			Assert.Contains("NewGameButton/Label: New Game", screen);
			Assert.Equal(string.Empty, game.Faults());
		}
	}

	// ---- A14. Quit ----

	[Fact]
	public void Quit_FromTheTitleOrTheGameMenu_EndsTheProgram()
	{
		using (var game = new Harness().Run("frames 90", "send MainMenu Quit", "frames 60"))
		{
			Assert.True(game.Commands.Done);
		}
		using (var game = new Harness().Run(NewGame).Run("key Escape", "frames 30"))
		{
			Assert.False(game.Commands.Done);
			game.Run("send MenuPanel Exit");
			Assert.True(game.Commands.Done);
		}
	}

	// ---- The rules these rest on ----

	private static Vector3 Near(string persistentId, float distance)
	{
		// Offsets the object's position along z; a negative distance puts the point on the other
		// side.
		return GameWorld.GetPersistent(persistentId).Position + new Vector3(0f, 0f, distance);
	}

	private static void PlaceShip(Harness game, Vector3 position)
	{
		// Velocity is zeroed so the ship stays at the placed spot; the two frames let the engine
		// settle there.
		Player.PlayerShip.transform.position = position;
		Player.PlayerShip.Rigid.velocity = Vector3.zero;
		game.Run("frames 2");
	}

	private static void ClearSaves(Harness game)
	{
		// Deletes the whole saves folder recursively, so the next save count sees only saves made
		// after it.
		Directory.Delete(Path.Combine(game.SavePath, "saves"), true);
	}

	/// <summary>
	/// Options an earlier run stored, outside the defaults, are what the menu shows: opening and
	/// closing it changes none of them.
	/// </summary>
	[Fact]
	public void Options_OpeningTheMenu_ChangesNoStoredOption()
	{
		using (var game = new Harness().Run("frames 5"))
		{
			// Values outside the defaults are set before the menu is first opened, as an earlier
			// run would have left them.
			OptionsManager.MaxAudioSources = 24;
			OptionsManager.CruiseDelay = 4.5f;
			OptionsManager.ParallaxDensity = 1.5f;
			OptionsManager.GameZoomSpeed = 3f;
			OptionsManager.MapZoomSpeed = 0.5f;
			OptionsManager.ZoomScaleTime = 1.25f;
			game.Run(Options).Run("send OptionsMenu Close", "frames 30");

			Assert.Equal(24, OptionsManager.MaxAudioSources);
			Assert.Equal(4.5f, OptionsManager.CruiseDelay);
			// The float values with fractions are compared to three decimals.
			Assert.Equal(1.5f, OptionsManager.ParallaxDensity, 3);
			Assert.Equal(3f, OptionsManager.GameZoomSpeed);
			Assert.Equal(0.5f, OptionsManager.MapZoomSpeed);
			Assert.Equal(1.25f, OptionsManager.ZoomScaleTime, 3);
		}
	}

	/// <summary>
	/// While a key button waits, Escape and the mouse buttons are not bound; the key pressed next is
	/// taken from the action that had it, and the second button binds the second slot.
	/// </summary>
	[Fact]
	public void Rebind_SkipsEscapeAndTheMouse_TakesTheKeyFromItsOldAction()
	{
		using (var game = new Harness().Run(Options).Run("send OptionsMenu ShowControls", "frames 30"))
		{
			// While FORWARD/Key2 waits, Escape and mouse buttons 0 and 1 bind nothing: the button
			// stays waiting, so its label is missing, and key2 is still UpArrow.
			game.Run("send FORWARD/Key2 OnClick", "frames 2", "key Escape", "button 0", "button 1", "frames 2");
			Assert.DoesNotContain("FORWARD/Key2", game.Screen());
			Assert.Equal(KeyCode.UpArrow, InputMapper.GetMapping(InputAction.FORWARD).key2);

			// S, BACK's first key, moves to FORWARD's second slot; BACK's key1 becomes None in the
			// mapper and in stored PlayerInputs, and its label disappears.
			game.Run("key S", "frames 2");
			string screen = game.Screen();
			Assert.Contains("FORWARD/Key1: W", screen);
			Assert.Contains("FORWARD/Key2: S", screen);
			Assert.DoesNotContain("BACK/Key1", screen);
			Assert.Equal(KeyCode.None, InputMapper.GetMapping(InputAction.BACK).key1);
			Assert.Equal(KeyCode.None, OptionsManager.PlayerInputs.Single(e => e.action == InputAction.BACK).key1);
		}
	}

	/// <summary>
	/// Quicksave is refused, with the reason shown, while docked and while hostiles are near.
	/// </summary>
	[Fact]
	public void QuickSave_RefusedDockedOrNearHostiles()
	{
		using (var game = new Harness().Run(NewGame))
		{
			// Places the ship 15 units from the station along z so E docks within 60 frames.
			PlaceShip(game, Near(Host.Content.STATION_ID, -15f));
			game.Run("key E", "frames 60", "key F5", "frames 5");
			Assert.Contains("TechnicalPrompt/text: Cannot Save, Exit Station First", game.Screen());
			Assert.Empty(MetaManager.GetGameSaves());

			game.Run("send StationScreen CloseStation", "frames 60");
			ClearSaves(game);

			// Summons a raider through InteractionManager so the player is in combat before F5.
			game.Run("send InteractionManager Summon Raider", "frames 30", "key F5", "frames 5");
			Assert.True(Player.InCombat);
			Assert.Contains("TechnicalPrompt/text: Cannot Save: Hostiles Near", game.Screen());
			Assert.Empty(MetaManager.GetGameSaves());
		}
	}

	/// <summary>
	/// With the warp autosave on, a warp saves; turned off in the options, the next warp doesn't.
	/// </summary>
	[Fact]
	public void WarpAutosave_FollowsTheOption()
	{
		using (var game = new Harness().Run(NewGame))
		{
			// The home sector is recorded to check where the second warp lands.
			string home = GameWorld.PlayerSector.SectorId;
			PlaceShip(game, Near("HOME_NEXUS", 20f));
			game.Run("key E", "frames 240");
			// A warp from HOME_NEXUS with the autosave on writes exactly one save.
			Assert.Single(MetaManager.GetGameSaves());
			ClearSaves(game);

			// The option is turned off from the in-game menu; both dialogues are closed so the
			// game runs again before the next warp.
			game.Run("key Escape", "frames 30", "send MenuPanel Options", "frames 30", "set WarpAutoSave false",
				"send OptionsMenu Close", "frames 30", "send MenuPanel Close", "frames 60");
			Assert.Equal(GameManager.GameContext.IN_GAME, GameManager.Context);
			PlaceShip(game, Near("FAR_NEXUS", 20f));
			game.Run("key E", "frames 240");
			// The warp from FAR_NEXUS lands in the home sector, so a warp did take place even
			// though no save follows.
			Assert.Equal(home, GameWorld.PlayerSector.SectorId);
			Assert.Empty(MetaManager.GetGameSaves());
			Assert.Equal(string.Empty, game.Faults());
		}
	}

	/// <summary>
	/// Quick load without a quicksave (a save under another name doesn't count) says so, and the
	/// game goes on where it is.
	/// </summary>
	[Fact]
	public void QuickLoad_WithoutAQuicksave_SaysSo_AndTheGameGoesOn()
	{
		using (var game = new Harness().Run(NewGame))
		{
			// A save under the name MANUAL has no quicksave prefix, so F7 must not use it.
			MetaManager.SaveGame(Manager<GameManager>.Instance.GetSaveData(), "MANUAL", "Manual");
			Vector3 start = Player.PlayerShip.transform.position;
			Ship ship = Player.PlayerShip;
			game.Run("key W 120", "frames 60");

			game.Run("key F7", "frames 5");
			Assert.Contains("TechnicalPrompt/text: No Quicksave Found", game.Screen());
			// The same ship object, still far from its start, shows nothing was reloaded.
			Assert.Same(ship, Player.PlayerShip);
			Assert.True(Vector3.Distance(start, ship.transform.position) > 10f);
			Assert.Equal(GameManager.GameContext.IN_GAME, GameManager.Context);
			Assert.Equal(string.Empty, game.Faults());
		}
	}

	/// <summary>
	/// A save whose data names a type outside the game's is refused by the load menu, which says
	/// so and stays at the title.
	/// </summary>
	[Fact]
	public void LoadMenu_ASaveNamingAForeignType_IsRefused()
	{
		using (var game = new Harness().Run("frames 90"))
		{
			// Writes a valid save first, then replaces its data with a "$type" naming a type
			// outside the game's, so the slot is listed but its data must be refused.
			MetaManager.SaveGame(new GameData { gameVersion = Host.TitleScene.GameVersion, playerData = new PlayerData() }, "ODD", "Odd");
			string path = Path.Combine(game.SavePath, "saves", "ODD.json");
			File.WriteAllText(path, "{ \"playerData\": { \"$type\": \"System.IO.FileInfo, System.IO.FileSystem\" } }");

			game.Run("send MainScreen OpenLoadMenu", "frames 30", "send ODD OnClick", "send LoadGameMenu LoadGame", "frames 60");
			Assert.Contains("Content/Message: Failed to load game 'ODD'", game.Screen());
			// The refusal leaves no GameManager, so the program stays at the title.
			Assert.False(Manager<GameManager>.Exists);
		}
	}

	/// <summary>
	/// Escape closes the dialogue on top first: options over the menu close alone, the game stays
	/// paused; the next Escape closes the menu and the game runs again.
	/// </summary>
	[Fact]
	public void Escape_ClosesTheTopDialogueFirst()
	{
		using (var game = new Harness().Run(NewGame))
		{
			// The first Escape opens the menu and Options opens over it; the second Escape closes
			// only the options.
			game.Run("key Escape", "frames 30", "send MenuPanel Options", "frames 30", "key Escape", "frames 60");
			string screen = game.Screen();
			Assert.DoesNotContain("CruiseDelay", screen);
			Assert.Contains("ResumeButton/Label: Resume", screen);
			Assert.Equal(0f, Time.timeScale);

			// A third Escape closes the menu and the game resumes.
			game.Run("key Escape", "frames 60");
			Assert.DoesNotContain("Resume", game.Screen());
			Assert.Equal(GameManager.GameContext.IN_GAME, GameManager.Context);
			Assert.True(Time.timeScale > 0.99f);
			Assert.Equal(string.Empty, game.Faults());
		}
	}
}
