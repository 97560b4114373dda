using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;
using State = PlanetInteractable.PlanetInteractionState;

/// <summary>
/// A save keeps the world as the player left it: state made by play, quicksaved (F5), comes back
/// when the next run continues from the title screen on the same save folder.
/// </summary>
public class SaveStateJobTests
{
	private static readonly string[] NewGame =
	{
		"frames 90", "send MainMenu NewGame", "frames 5",
		"set NameField Ada", "set ShipField Dawn", "set DifficultySlider 1",
		"send NewGameMenu NewGame", "frames 180",
	};

	private static readonly string[] Quicksave = { "key F5", "frames 5" };

	private static readonly string[] Continue = { "frames 90", "send MainMenu Continue", "frames 240" };

	private static Ship Ship => Player.PlayerShip;

	/// <summary>
	/// Plays in one run, quicksaves, and checks in a fresh run that continued from that save.
	/// </summary>
	private static void PlayThenContinue(Action<Harness> play, Action<Harness> check)
	{
		string saves = Path.Combine(Path.GetTempPath(), "host-test-" + Guid.NewGuid().ToString("N"));
		try
		{
			using (var game = new Harness(saves).Run(NewGame))
			{
				play(game);
				float before = GameManager.GameTime;
				game.Run(Quicksave);
				Assert.True(MetaManager.LastQuickSave.gameTime >= before, "no quicksave");
				Assert.Equal(string.Empty, game.Faults());
			}
			using (var game = new Harness(saves).Run(Continue))
			{
				Assert.Equal(GameManager.GameContext.IN_GAME, GameManager.Context);
				check(game);
				Assert.Equal(string.Empty, game.Faults());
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
	/// Vesta scanned and surveyed, its discovery and lore, a note on the map, and a conversation with
	/// the Ulooquo captain (visited once, the gift flag set, the team warmed) come back: Vesta is done,
	/// the note is on the map, and the captain greets a returning visitor without a second gift.
	/// </summary>
	[Fact]
	public void ExplorationAndKnowledge_SurviveQuicksaveAndContinue()
	{
		PlayThenContinue(game =>
		{
			game.Run("key E", "frames 150", "key E", "frames 900", "click Search the ruins.", "frames 5", "click ContinueButton", "frames 900");
			Assert.Equal(State.SURVEY_COMPLETE, GameObject.Find("Vesta").GetComponent<PlanetInteractable>().State);

			game.Run("lua Summon(\"Ulooquo Trader\")", "key D 90", "key E", "frames 5",
				"click Take ten titanium as a gift.", "frames 2", "click Farewell.", "frames 2", "click ContinueButton", "frames 30");
			Assert.Equal(GameManager.GameContext.IN_GAME, GameManager.Context);

			game.Run("key M", "frames 120", "mouse 700 300", "frames 2", "button 1", "frames 30",
				"set editField Derelict here", "send PlayerNotePanel SaveAndClose", "frames 60", "send Taskbar MapToggle", "frames 120");
		},
		game =>
		{
			Assert.Equal(State.SURVEY_COMPLETE, GameObject.Find("Vesta").GetComponent<PlanetInteractable>().State);
			Assert.Equal(1, Player.Instance.anomaliesSurveyed);
			Assert.Equal(1, LoreManager.GetValue("PLANETS_SURVEYED"));
			Assert.True(DiscoveryManager.HasPlayerDiscovered(DiscoveryManager.GetDiscovery("Ruins Signal")));
			Assert.True(LoreManager.PlayerKnows(Lore.ANCIENT_RUINS));
			Assert.True(LoreManager.PlayerKnows(Lore.ULOOQUO_MET));
			Assert.Equal(2f, TeamManager.GetDisposition(TeamId.ULOOQUO, TeamId.PLAYER));

			game.Run("key M", "frames 120");
			Assert.Contains("Text: Derelict here", game.Screen());
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<NoteMapIcon>());
			game.Run("send Taskbar MapToggle", "frames 120");

			int titanium = Player.GetResourceQty(Commodity.TITANIUM);
			game.Run("lua Talk(\"ulooquo\")", "frames 2");
			Assert.Contains("Dialogue/Subtitle: Welcome back, Commander Ada. What do you seek?", game.Screen());
			Assert.DoesNotContain("Take ten titanium as a gift.", game.Screen());
			Assert.Equal(titanium, Player.GetResourceQty(Commodity.TITANIUM));
		});
	}

	/// <summary>
	/// Docked at the station (which completes the arrival mission), a technology researched, a cargo
	/// module built in the shipyard and the hold filled, then launched: the next run has the mission
	/// done, the technology (the ship's stats with it), the module and the hold.
	/// </summary>
	[Fact]
	public void ShipAndStation_SurviveQuicksaveAndContinue()
	{
		int boost = 0;
		int titanium = 0;
		PlayThenContinue(game =>
		{
			Vector3 station = GameWorld.GetPersistent(Content.STATION_ID).transform.position;
			for (int i = 0; i < 200 && Vector3.Distance(Ship.Position, station) > 30f; i++)
			{
				game.Run("key W 5");
			}
			game.Run("key E", "frames 120");
			Assert.Equal(MissionGraph.State.COMPLETE, MissionManager.GetMission(Content.ARRIVAL_MISSION).CurrentState);

			Player.ResearchPoints = 50;
			game.Run("click Research", "frames 60", "click ResearchButton", "frames 120");
			Assert.True(TechnologyManager.HasTech(TeamId.PLAYER, "ENGINES_TURBO_1"));
			boost = Ship.Stats.GetStatValue(Stat.TURBO_BOOST);

			Player.SetResourceQty(Commodity.TITANIUM, 100);
			Player.SetResourceQty(Commodity.FOOD, 7);
			Vector3 cell = Manager<Shipbuilder>.Instance.shipGrid.GetCell(2, 0).transform.position;
			Vector3 mouse = Manager<Shipbuilder>.Instance.shipCamera.WorldToScreenPoint(cell);
			game.Run("click Shipyard", "frames 60", "click Cargo", FormattableString.Invariant($"mouse {mouse.x} {mouse.y}"), "frames 2", "button 0", "frames 60");
			Assert.Equal("Cargo", Ship.GetModuleAt(new HexCoordinates(2, 0)).moduleName);
			titanium = Player.GetResourceQty(Commodity.TITANIUM);
			Assert.True(titanium < 100);

			game.Run("click Launch", "frames 60");
		},
		game =>
		{
			Assert.Equal(MissionGraph.State.COMPLETE, MissionManager.GetMission(Content.ARRIVAL_MISSION).CurrentState);
			Assert.Equal(10, Player.ResearchPoints);
			Assert.True(TechnologyManager.HasTech(TeamId.PLAYER, "ENGINES_TURBO_1"));
			Assert.True(TechnologyManager.HasTech(Content.HOME_TEAM, "ENGINES_TURBO_1"));
			game.Run("frames 120");
			Assert.Equal(boost, Ship.Stats.GetStatValue(Stat.TURBO_BOOST));
			Assert.Equal("Cargo", Ship.GetModuleAt(new HexCoordinates(2, 0))?.moduleName);
			Assert.Equal(titanium, Player.GetResourceQty(Commodity.TITANIUM));
			Assert.Equal(7, Player.GetResourceQty(Commodity.FOOD));
		});
	}

	/// <summary>
	/// Damage traded with a raider after a quicksave counts for nothing once that quicksave is
	/// loaded (F7): the player's advantage against the raider's team is even again.
	/// </summary>
	[Fact]
	public void DamageTraded_IsForgottenOnQuickload()
	{
		using (var game = new Harness().Run(NewGame).Run(Quicksave).Run("send InteractionManager Summon Raider", "frames 5"))
		{
			Ship raider = GameWorld.ActiveShips.Find(ship => ship.prefabName == "Raider");
			TeamId team = raider.Owner.teamId;
			for (int i = 0; i < 40 && raider != null && TeamManager.GetPlayerDamageAdvantage(team) == 1f; i++)
			{
				Vector3 aim = Camera.main.WorldToScreenPoint(raider.Bridge.transform.position);
				game.Run(FormattableString.Invariant($"mouse {aim.x} {aim.y}"), "button 0 30");
			}
			Assert.NotEqual(1f, TeamManager.GetPlayerDamageAdvantage(team));

			game.Run("key F7", "frames 30");
			Assert.Equal(1f, TeamManager.GetPlayerDamageAdvantage(team));
		}
	}

	/// <summary>
	/// Warped through the nexus into the free sector: the next run starts there, beside the far nexus.
	/// </summary>
	[Fact]
	public void PlaceAfterWarp_SurvivesQuicksaveAndContinue()
	{
		string free = null;
		Vector3 position = Vector3.zero;
		PlayThenContinue(game =>
		{
			string home = GameWorld.PlayerSector.SectorId;
			var nexus = (WarpNexus)GameWorld.GetPersistent("HOME_NEXUS");
			Ship.transform.position = nexus.Position + new Vector3(0f, 0f, 20f);
			Ship.Rigid.velocity = Vector3.zero;
			game.Run("frames 2", "key E", "frames 240");
			free = GameWorld.PlayerSector.SectorId;
			Assert.NotEqual(home, free);
			Ship.Rigid.velocity = Vector3.zero;
			game.Run("frames 2");
			position = Ship.Position;
		},
		game =>
		{
			Assert.Equal(free, GameWorld.PlayerSector.SectorId);
			Assert.NotNull(GameWorld.GetPersistent("FAR_NEXUS"));
			Assert.Null(GameWorld.GetPersistent("HOME_NEXUS"));
			Assert.True(Vector3.Distance(new Vector3(position.x, 0f, position.z), new Vector3(Ship.Position.x, 0f, Ship.Position.z)) < 5f,
				"continued at " + Ship.Position + ", saved at " + position);
			Assert.Contains("InteractionPrompt/title: Far Nexus", game.Screen());
		});
	}
}
