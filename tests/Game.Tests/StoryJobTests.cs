using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

/// <summary>
/// The story jobs from the start: missions, objectives, the mission log, crew messages and morale,
/// lore, game over, the end credits, achievements, analytics, game time, mods and cheats.
/// </summary>
public class StoryJobTests
{
	private static readonly string[] NewGame =
	{
		"frames 90", "send MainMenu NewGame", "frames 5",
		"set NameField Ada", "set ShipField Dawn", "send NewGameMenu NewGame", "frames 240",
	};

	private static string Analytics(Harness game)
	{
		string path = Path.Combine(game.SavePath, "analytics.log");
		return File.Exists(path) ? File.ReadAllText(path) : string.Empty;
	}

	/// <summary>
	/// A new game gets the start state: its missions run (the start mission unmasks the screen and
	/// completes; arrival and station watch wait), and its research points.
	/// </summary>
	[Fact]
	public void NewGame_RunsTheStartMissions_AndUnmasksTheScreen()
	{
		using (var game = new Harness().Run(NewGame))
		{
			MaskCanvas mask = Manager<MetaManager>.Instance.maskCanvas;
			Assert.False(mask.gameObject.activeSelf);
			Assert.Equal(0f, mask.image.color.a);
			Assert.Equal(MissionGraph.State.COMPLETE, MissionManager.GetMission(Content.START_MISSION).CurrentState);
			Assert.Equal(MissionGraph.State.ACTIVE, MissionManager.GetMission(Content.ARRIVAL_MISSION).CurrentState);
			Assert.Equal(MissionGraph.State.UNSTARTED, MissionManager.GetMission(Content.FINALE_MISSION).CurrentState);
			Assert.Equal(20, Player.ResearchPoints);
			Assert.Equal(string.Empty, game.Faults());
		}
	}

	/// <summary>
	/// Saved missions come back with their state and the node they wait at: a save made while the
	/// arrival mission waits for docking, loaded from the title screen, still completes on docking;
	/// the finished start mission stays finished; a saved mission no longer in the game is passed
	/// over.
	/// </summary>
	[Fact]
	public void Missions_SurviveSaveAndLoad_AtTheNodeTheyWaitAt()
	{
		string saves = Path.Combine(Path.GetTempPath(), "host-test-" + Guid.NewGuid().ToString("N"));
		try
		{
			using (var game = new Harness(saves).Run(NewGame))
			{
				GameData data = Manager<GameManager>.Instance.GetSaveData();
				data.missionManagerData.missions.Add(new MissionGraphData { id = "RETIRED", state = MissionGraph.State.ACTIVE });
				MetaManager.SaveGame(data, "SLOT_1", "Dawn");
			}
			using (var game = new Harness(saves).Run("frames 90", "send MainMenu Continue", "frames 240"))
			{
				Assert.Equal(MissionGraph.State.COMPLETE, MissionManager.GetMission(Content.START_MISSION).CurrentState);
				MissionGraph arrival = MissionManager.GetMission(Content.ARRIVAL_MISSION);
				Assert.Equal(MissionGraph.State.ACTIVE, arrival.CurrentState);
				Assert.IsType<AwaitDocking>(Assert.Single(arrival.currentNodes));
				Assert.Equal(0f, Manager<MetaManager>.Instance.maskCanvas.image.color.a);

				GameManager.Context = GameManager.GameContext.STATION;
				game.Run("frames 5");
				Assert.Equal(MissionGraph.State.COMPLETE, arrival.CurrentState);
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
	/// The start mission makes the station the objective; decoding the beacon cloud's signal starts
	/// the beacon origin mission, whose hint (the far nexus, once the beacon's lore is known) gets a
	/// place put near it, undiscovered, and made the objective: the map marks both.
	/// </summary>
	[Fact]
	public void Objective_MarksTheStation_AndTheHintedPlaceOnceTheBeaconIsDecoded()
	{
		using (var game = new Harness().Run(NewGame))
		{
			game.Run("key W 120", "frames 60", "key E", "frames 5", "click Decode the signal.", "frames 5", "click ContinueButton", "frames 120");
			game.Run("key M", "frames 30");
			var marked = Array.ConvertAll(UnityEngine.Object.FindObjectsOfType<ObjectiveIndicator>(), indicator => indicator.objective.persistentId);
			Assert.Equal(new[] { Content.BEACON_ORIGIN_ID, Content.STATION_ID }, marked.OrderBy(id => id));
			Assert.False(GameWorld.IsDiscovered(Content.BEACON_ORIGIN_ID));
			Assert.Equal(string.Empty, game.Faults());
		}
	}

	/// <summary>
	/// The ship info window opens on the mission log: a row per log entry (newest first), details
	/// under the chosen row; turning the filters off hides mission entries, and a search of three
	/// letters or more keeps only matching rows.
	/// </summary>
	[Fact]
	public void MissionLog_ListsEntries_ShowsDetails_AndFilters()
	{
		using (var game = new Harness().Run(NewGame))
		{
			string viewed = null;
			GameEventManager.MissionLogViewEvent += id => viewed = id;
			game.Run("key I", "frames 30");
			string screen = game.Screen();
			Assert.Contains("Entry(Clone)/Title: First orders", screen);
			Assert.Contains("Entry(Clone)/Title: Notification: Commander, all systems are green", screen);
			Assert.Equal(GameManager.GameContext.MODAL_DIALOG, GameManager.Context);

			game.Run("click First orders at 0.50 x 0.53");
			Assert.Contains("Details/Text: Ada, bring the Dawn to the station and dock.", game.Screen());
			Assert.Equal(Content.ORDERS_LOG, viewed);
			game.Run("click Notification: Commander, all systems are green....");
			Assert.Contains("Details/Text: Commander, all systems are green. The station has sent our first orders.", game.Screen());
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<MissionDetails>().image.sprite);

			game.Run("set AllToggle false", "set ImportantToggle false", "set CompleteToggle false");
			Assert.DoesNotContain("Title: First orders", game.Screen());
			game.Run("set AllToggle true", "set SearchField do");
			Assert.Contains("Title: First orders", game.Screen());
			game.Run("set SearchField dock");
			Assert.Contains("Title: First orders", game.Screen());
			Assert.DoesNotContain("Title: Notification", game.Screen());

			game.Run("send ShipInfo ShipStatus", "frames 5");
			Assert.Contains("Content/Title: Dawn", game.Screen());
		}
	}

	/// <summary>
	/// The start mission's crew message shows with the first officer's text, is logged, and goes
	/// on Continue; searching Vesta's ruins cheers the crew, and that morale decays each game minute
	/// and its high mark is recorded.
	/// </summary>
	[Fact]
	public void CrewMessage_ShowsUntilContinued_AndMoraleDecays()
	{
		using (var game = new Harness().Run(NewGame))
		{
			Assert.Contains("CrewMessages/text: Commander, all systems are green.", game.Screen());
			Assert.Contains(LogManager.LogItems, item => item.logType == LogItemType.CREW_MESSAGE);
			game.Run("click Continue");
			Assert.DoesNotContain("CrewMessages/", game.Screen());
			Assert.False(GameUIManager.IsCrewMessageVisible);

			game.Run("key E", "frames 150", "key E", "frames 900", "click Search the ruins.", "frames 5");
			Assert.Equal(10f, Player.Morale);
			game.Run("click ContinueButton", "frames 3620");
			Assert.Equal(10f * Player.MORALE_DECAY_POSITIVE, Player.Morale, 3);
			Assert.Equal(10, LoreManager.GetValue("MAX_MORALE"));
			Assert.Contains("KEY_VALUE\tMAX_MORALE\t10", Analytics(game));
		}
	}

	/// <summary>
	/// A station notice posted by a script (Lua StationNotice) is logged once: its listeners hear of
	/// it once.
	/// </summary>
	[Fact]
	public void StationNotice_IsLoggedOnce()
	{
		using (var game = new Harness().Run(NewGame))
		{
			int notices = 0;
			GameEventManager.LogItemEvent += (sender, args) => notices += args.item.logType == LogItemType.STATION_NOTICE ? 1 : 0;
			game.Run("lua StationNotice(\"Fleet command: the lanes are quiet.\")", "frames 5");
			Assert.Equal(1, notices);
		}
	}

	/// <summary>
	/// The start mission tells the player its lore and counts a global value; Lua reads and changes
	/// both.
	/// </summary>
	[Fact]
	public void Lore_IsToldByMissions_AndByLua()
	{
		using (var game = new Harness().Run(NewGame))
		{
			Assert.True(LoreManager.PlayerKnows(Lore.FIRST_ORDERS));
			Assert.Equal(1, LoreManager.GetValue(Content.ORDERS_VALUE));

			game.Run("lua AdjustGlobalValue(\"" + Content.ORDERS_VALUE + "\", 2)", "lua Forget(\"FIRST_ORDERS\")", "lua TellPlayer(\"GATEWAY_ACTIVE\")");
			Assert.Equal(3, LoreManager.GetValue(Content.ORDERS_VALUE));
			Assert.False(LoreManager.PlayerKnows(Lore.FIRST_ORDERS));
			Assert.True(LoreManager.PlayerKnows(Lore.GATEWAY_ACTIVE));
		}
	}

	/// <summary>
	/// The station destroyed by someone else: the game-over panel shows the station watch's text,
	/// 4.5 s of game time later and not before.
	/// </summary>
	[Fact]
	public void GameOver_WhenTheStationIsKilled_ShowsItsTextAfterADelay()
	{
		using (var game = new Harness().Run(NewGame))
		{
			game.Run("lua SendMessageTo(\"" + Content.STATION_ID + "\", \"Kill\")", "frames 240");
			Assert.DoesNotContain("Station Lost", game.Screen());
			game.Run("frames 60");
			string screen = game.Screen();
			Assert.Contains("Content/title: Station Lost", screen);
			Assert.Contains("Content/text: The station is gone", screen);
			Assert.Equal(MissionGraph.State.COMPLETE, MissionManager.GetMission(Content.STATION_WATCH_MISSION).CurrentState);
		}
	}

	/// <summary>
	/// Docked after the arrival, the commander grants the request to stand down: the finale says
	/// farewell, ends the game and rolls the credits; Escape goes back to the main menu.
	/// </summary>
	[Fact]
	public void EndGame_RollsTheCredits_ThenBackToTheMainMenu()
	{
		using (var game = new Harness().Run(NewGame))
		{
			for (int i = 0; i < 200 && Vector3.Distance(Player.PlayerShip.Position, GameWorld.GetPersistent(Content.STATION_ID).Position) > 30f; i++)
			{
				game.Run("key W 5");
			}
			game.Run("key E", "frames 120", "click Cdre Miranda Price", "frames 30", "click Request permission to stand down.", "frames 30",
				"click ContinueButton", "frames 900");
			Assert.Contains("Credit(Clone)/text: Thank you for playing", game.Screen());
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<Endgame>());

			game.Run("key Escape", "frames 200");
			Assert.Contains("NewGameButton/Label: New Game", game.Screen());
			Assert.Equal(string.Empty, game.Faults());
		}
	}

	/// <summary>
	/// Achievements unlock from a mission node and from Lua by name, once each; an unknown name
	/// unlocks nothing; ResetAchievements locks them all again.
	/// </summary>
	[Fact]
	public void Achievements_UnlockOnce_AndReset()
	{
		using (var game = new Harness().Run(NewGame))
		{
			GameManager.Context = GameManager.GameContext.STATION;
			game.Run("frames 5");
			Assert.Equal("FIRST_DOCKING", PlayerPrefs.GetString("achievements"));

			game.Run("lua AchievementUnlocked(\"GAME_COMPLETE\")", "lua AchievementUnlocked(\"FIRST_DOCKING\")", "lua AchievementUnlocked(\"NO_SUCH\")");
			Assert.Equal("FIRST_DOCKING,GAME_COMPLETE", PlayerPrefs.GetString("achievements"));

			game.Run("lua ResetAchievements()");
			Assert.Equal(string.Empty, PlayerPrefs.GetString("achievements"));
		}
	}

	/// <summary>
	/// Analytics events land in the save folder's log: the completed start mission, a mission
	/// node's event, the player's death.
	/// </summary>
	[Fact]
	public void Analytics_RecordsMissionsAndDeath()
	{
		using (var game = new Harness().Run(NewGame))
		{
			Assert.Contains("MISSION_COMPLETE\tSTART\t", Analytics(game));
			GameManager.Context = GameManager.GameContext.STATION;
			game.Run("frames 5");
			Assert.Contains("MISSION_STEP\tARRIVAL\t", Analytics(game));
			GameManager.Context = GameManager.GameContext.IN_GAME;

			game.Run("lua Cheat()", "key F9", "frames 30");
			Assert.Contains("PLAYER_DEATH", Analytics(game));
		}
	}

	/// <summary>
	/// Game time runs with the frames, stops while the menu pauses the game, and the HUD date
	/// follows it in quarter hours (750 s of game time a day).
	/// </summary>
	[Fact]
	public void GameTime_RunsUnpaused_AndTheDateFollows()
	{
		using (var game = new Harness().Run(NewGame))
		{
			float before = GameManager.GameTime;
			game.Run("frames 600");
			Assert.InRange(GameManager.GameTime - before, 9.9f, 10.1f);
			Assert.Contains("HUD/Stardate: Date: <mspace=2.25em>2250.03.01 00:15</mspace>", game.Screen());

			game.Run("key Escape", "frames 60");
			Assert.True(GameManager.IsPaused);
			float paused = GameManager.GameTime;
			game.Run("frames 300");
			Assert.InRange(GameManager.GameTime - paused, 0f, 0.5f);
		}
	}

	/// <summary>
	/// A mod file in the data folder replaces a technology's stat modifiers when the game starts;
	/// Lua ImportMods reads it again; a mod naming an unknown stat stops the file there.
	/// </summary>
	[Fact]
	public void Mods_OverrideTechnologyStats_AtStartAndOnImport()
	{
		string data = Path.Combine(Path.GetTempPath(), "host-data-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(data);
		try
		{
			using (var game = new Harness())
			{
				Application.dataPath = data;
				File.WriteAllText(Path.Combine(data, "mods.json"),
					"{\"technologyMods\":[{\"techId\":\"ENGINES_1\",\"stats\":[{\"name\":\"ENGINE_THRUST\",\"integer\":70}]}]}");
				game.Run(NewGame);
				Assert.Equal(110, Player.PlayerShip.Stats.GetStatValue(Stat.ENGINE_THRUST));

				File.WriteAllText(Path.Combine(data, "mods.json"),
					"{\"technologyMods\":[{\"techId\":\"ENGINES_1\",\"stats\":[{\"name\":\"ENGINE_THRUST\",\"integer\":5}]}]}");
				game.Run("lua ImportMods()", "frames 40");
				Assert.Equal(45, Player.PlayerShip.Stats.GetStatValue(Stat.ENGINE_THRUST));

				File.WriteAllText(Path.Combine(data, "mods.json"),
					"{\"technologyMods\":[{\"techId\":\"SENSORS_1\",\"stats\":[{\"name\":\"NO_SUCH_STAT\",\"integer\":1}]}]}");
				game.Run("lua ImportMods()", "frames 40");
				Assert.Empty(TechnologyManager.GetTech("SENSORS_1").statModifiers);
				Assert.Contains("Exception reading mod file", game.Errors.ToString());
			}
		}
		finally
		{
			Directory.Delete(data, true);
		}
	}

	/// <summary>
	/// Dev keys do nothing until Lua Cheat turns cheats on: then F11 gives research points and the
	/// developers' technology, V jumps 200 ahead, J goes to the station; Cheat again turns them off.
	/// </summary>
	[Fact]
	public void Cheats_DevKeysWorkOnlyWhenEnabled()
	{
		using (var game = new Harness().Run(NewGame))
		{
			game.Run("key F11", "frames 2");
			Assert.Equal(20, Player.ResearchPoints);

			game.Run("lua Cheat()", "key F11", "frames 2");
			Assert.True(GameManager.CheatEnabled);
			Assert.Equal(540, Player.ResearchPoints);
			Assert.True(Player.PlayerHasTech("_DEV_CHEAT"));

			Vector3 before = Player.PlayerShip.transform.position;
			Vector3 forward = Player.PlayerShip.transform.forward;
			game.Run("key V");
			Assert.Equal(200f, Vector3.Dot(Player.PlayerShip.transform.position - before, forward), 0);

			game.Run("key J", "frames 30");
			Vector3 station = GameWorld.GetPersistent(Content.STATION_ID).transform.position;
			Assert.InRange(Vector3.Distance(Player.PlayerShip.transform.position, station), 0f, 60f);

			game.Run("lua Cheat()", "key F11", "frames 2");
			Assert.False(GameManager.CheatEnabled);
			Assert.Equal(540, Player.ResearchPoints);
		}
	}
}
