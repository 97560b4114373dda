using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

/// <summary>
/// The station jobs, driven as a player drives the program: fly to the station and dock, talk to
/// the officers, research, build and recycle modules in the shipyard, use blueprints, read the news.
/// </summary>
public class StationJobTests
{
	private static readonly string[] NewGame =
	{
		"frames 90", "send MainMenu NewGame", "frames 5",
		"set NameField Ada", "set ShipField Dawn", "set DifficultySlider 1",
		"send NewGameMenu NewGame", "frames 180",
	};

	private static Ship Ship => Player.PlayerShip;

	private static Vector3 StationPosition => GameWorld.GetPersistent(Content.STATION_ID).transform.position;

	/// <summary>
	/// Flies ahead (the station lies ahead of the start) until within the given distance.
	/// </summary>
	private static void FlyToStation(Harness game, float distance)
	{
		for (int i = 0; i < 200 && Vector3.Distance(Ship.Position, StationPosition) > distance; i++)
		{
			game.Run("key W 5");
		}
	}

	/// <summary>
	/// A new game, flown to the station and docked.
	/// </summary>
	private static Harness Docked()
	{
		var game = new Harness().Run(NewGame);
		FlyToStation(game, 30f);
		game.Run("key E", "frames 120");
		return game;
	}

	/// <summary>
	/// The mouse over a shipyard grid cell, as the shipyard camera shows it.
	/// </summary>
	private static string MouseAt(int x, int y)
	{
		Vector3 cell = Manager<Shipbuilder>.Instance.shipGrid.GetCell(x, y).transform.position;
		Vector3 screen = Manager<Shipbuilder>.Instance.shipCamera.WorldToScreenPoint(cell);
		return FormattableString.Invariant($"mouse {screen.x} {screen.y}");
	}

	/// <summary>
	/// Docked, in the shipyard, with the player ship rebuilt as the stock Scout (bridge 0,0, reactor
	/// -1,0, engine 0,-1, surveyor 1,-1) and the titanium given in the hold.
	/// </summary>
	private static Harness ScoutInShipyard(int titanium)
	{
		Harness game = Docked();
		Shipbuilder.BuildShipFromBlueprint(Ship, Content.Blueprints.Find(b => b.name == "Scout"));
		Player.SetResourceQty(Commodity.TITANIUM, titanium);
		game.Run("frames 2", "click Shipyard", "frames 60");
		return game;
	}

	private static int Titanium => Player.GetResourceQty(Commodity.TITANIUM);

	private static int Cost(string module) => Content.Modules.Find(m => m.name == module).buildCost.Sum(c => c.quantity);

	/// <summary>
	/// Docking (E within 35 units) opens the station on its command area with the ship repaired and
	/// the build grid on; Launch puts the ship back outside, 28 units off the station on the side it
	/// came in from, and saves the game.
	/// </summary>
	[Fact]
	public void Dock_OpensTheStationWithTheShipRepaired_LaunchPutsItOutsideAndSaves()
	{
		using (var game = new Harness().Run(NewGame))
		{
			Health bridge = Ship.GetModuleAt(HexCoordinates.Origin).Health;
			bridge.current = bridge.maxHealth / 4f;
			FlyToStation(game, 30f);
			game.Run("key E", "frames 120");

			Assert.Equal(GameManager.GameContext.STATION, GameManager.Context);
			Assert.True(Manager<GameUIManager>.Instance.stationScreen.StationOpen);
			Assert.True(Shipbuilder.IsGridActive);
			Assert.Equal(bridge.maxHealth, bridge.current);
			string screen = game.Screen();
			Assert.Contains("Content/AreaTitle: Command", screen);
			Assert.Contains("CommanderButton/Label: Cdre Miranda Price", screen);

			game.Run("click Launch", "frames 1");
			Assert.Equal(GameManager.GameContext.IN_GAME, GameManager.Context);
			Assert.False(Shipbuilder.IsGridActive);
			Assert.Equal(28f, Vector3.Distance(Ship.Position, StationPosition), 0);
			Assert.True(Ship.Position.z < StationPosition.z);
			Assert.Equal(GameManager.GameTime, MetaManager.LastQuickSave.gameTime, 1);
			Assert.Equal(string.Empty, game.Faults());
		}
	}

	/// <summary>
	/// E further than 35 units from the station does not dock (the station is not the focus).
	/// </summary>
	[Fact]
	public void Dock_NotFurtherThan35Units()
	{
		using (var game = new Harness().Run(NewGame))
		{
			FlyToStation(game, 45f);
			Assert.True(Vector3.Distance(Ship.Position, StationPosition) > 38f);
			game.Run("key E", "frames 30");
			Assert.Equal(GameManager.GameContext.IN_GAME, GameManager.Context);
			Assert.False(Manager<GameUIManager>.Instance.stationScreen.StationOpen);
		}
	}

	/// <summary>
	/// Launch is refused, with the station's notice, while the ship has no surveyor, and (checked
	/// first) while it has no engine.
	/// </summary>
	[Fact]
	public void Launch_RefusedWithoutASurveyorOrAnEngine()
	{
		using (var game = ScoutInShipyard(0))
		{
			game.Run(MouseAt(1, -1), "frames 2", "button 1", "frames 200", "click Launch", "frames 30");
			Assert.Contains("Surveyor module installed", game.Screen());
			Assert.True(Manager<GameUIManager>.Instance.stationScreen.StationOpen);

			game.Run("send Alert Close", "frames 30", MouseAt(0, -1), "frames 2", "button 1", "frames 200", "click Launch", "frames 30");
			Assert.Contains("without engines", game.Screen());
			Assert.True(Manager<GameUIManager>.Instance.stationScreen.StationOpen);
			Assert.NotEqual(GameManager.GameContext.IN_GAME, GameManager.Context);
		}
	}

	/// <summary>
	/// Hailing the commander opens her conversation over the station; her news goes to the station
	/// board, and closing the conversation leaves a comm log and returns to the station.
	/// </summary>
	[Fact]
	public void HailCommander_TalksAndPostsTheFleetNews()
	{
		using (var game = Docked())
		{
			game.Run("click Cdre Miranda Price", "frames 30");
			string screen = game.Screen();
			Assert.Contains("Content/dialogueTitle: Cdre Miranda Price", screen);
			Assert.Contains("Dialogue/Subtitle: Commander Ada, the Dawn is cleared for duty.", screen);

			game.Run("click Any news from the fleet?", "frames 30", "click Understood. Dawn out.", "frames 30", "click ContinueButton", "frames 60");
			Assert.Equal(GameManager.GameContext.STATION, GameManager.Context);
			Assert.Contains(LogManager.LogItems, item => item.title == "Comm Log: Cdre Miranda Price" && item.text.Contains("Good hunting"));
			Assert.Contains("NewsRow(Clone)/Text: Fleet command: patrols report the lanes around the home sector quiet.", game.Screen());
			Assert.Equal(string.Empty, game.Faults());
		}
	}

	/// <summary>
	/// Researching the selected available technology spends its points, gives it to the player and
	/// the home faction (the ship's stats with it), raises the research event, and makes the next
	/// technology of its branch available.
	/// </summary>
	[Fact]
	public void Research_SpendsPointsAndGivesTheTechToPlayerAndHomeFaction()
	{
		using (var game = Docked())
		{
			Technology researched = null;
			GameEventManager.ResearchEvent += (sender, e) => researched = e.tech;
			Player.ResearchPoints = 50;
			int boost = Ship.Stats.GetStatValue(Stat.TURBO_BOOST);
			game.Run("click Research", "frames 60");
			Assert.Contains("ResearchScreen/Details: Turbo Boost", game.Screen());

			// Ship stats are cached for a moment: the new value shows once the cache has expired.
			game.Run("click ResearchButton", "frames 120");
			Assert.Equal(10, Player.ResearchPoints);
			Assert.True(TechnologyManager.HasTech(TeamId.PLAYER, "ENGINES_TURBO_1"));
			Assert.True(TechnologyManager.HasTech(Content.HOME_TEAM, "ENGINES_TURBO_1"));
			Assert.Equal("ENGINES_TURBO_1", researched.name);
			Assert.Equal(boost + 50, Ship.Stats.GetStatValue(Stat.TURBO_BOOST));
			string screen = game.Screen();
			Assert.Contains("Turbo Boost (40 RP) - Researched", screen);
			Assert.Contains("Nexus Navigator (80 RP) - Available", screen);
		}
	}

	/// <summary>
	/// A technology is not researched for too few points, nor before its prerequisite, whether by
	/// the button (not interactable) or by a submit that reaches ResearchSelected.
	/// </summary>
	[Fact]
	public void Research_RefusedWithoutThePointsOrThePrerequisite()
	{
		using (var game = Docked())
		{
			Player.ResearchPoints = 30;
			game.Run("click Research", "frames 60", "click ResearchButton", "send ResearchScreen ResearchSelected", "frames 5");
			Assert.Equal(30, Player.ResearchPoints);
			Assert.False(TechnologyManager.HasTech(TeamId.PLAYER, "ENGINES_TURBO_1"));

			Player.ResearchPoints = 500;
			game.Run("click Nexus Navigator (80 RP) - Requires Turbo Boost", "send ResearchScreen ResearchSelected", "frames 5");
			Assert.Contains("ResearchScreen/Details: Nexus Navigator", game.Screen());
			Assert.Equal(500, Player.ResearchPoints);
			Assert.False(TechnologyManager.HasTech(TeamId.PLAYER, "NEXUS_NAVIGATOR"));
			Assert.Contains("Button ResearchButton is not interactable", game.Output.ToString());
		}
	}

	/// <summary>
	/// An area chosen while the one before it is still opening takes its place: that one never
	/// opens, and the title names the area shown.
	/// </summary>
	[Fact]
	public void Areas_ChosenInQuickSuccession_OnlyTheLastOpens()
	{
		using (var game = Docked())
		{
			game.Run("click Research", "frames 5", "click Shipyard", "frames 60");
			StationUI station = Manager<GameUIManager>.Instance.stationScreen;
			Assert.True(station.shipyard.IsOpen);
			Assert.False(station.research.IsOpen);
			Assert.False(station.research.gameObject.activeSelf);
			Assert.Contains("Content/AreaTitle: Shipyard", game.Screen());
		}
	}

	/// <summary>
	/// On a gamepad the right stick walks the shipyard cursor off the grid with the right trigger
	/// held, and the shipyard goes on.
	/// </summary>
	[Fact]
	public void Shipyard_GamepadCursorOffTheGridWithTheTriggerHeld()
	{
		using (var game = Docked())
		{
			game.Run("click Shipyard", "frames 60");
			Input.SetAxis("Right Trigger", 1f);
			game.Run("axis Right Stick X Axis 1 200");
			Input.SetAxis("Right Trigger", 0f);
			Assert.Equal(InputController.InputDevice.Gamepad, InputController.InputType);
			Assert.Equal(string.Empty, game.Faults());
		}
	}

	/// <summary>
	/// In the shipyard, a module chosen from the list is built on the free cell clicked beside the
	/// ship and charged; right-clicking it recycles it for a refund.
	/// </summary>
	[Fact]
	public void Shipyard_BuildsTheChosenModuleOnTheClickedCell_RecycleRefunds()
	{
		using (var game = Docked())
		{
			game.Run("click Shipyard", "frames 60");
			Assert.Contains("Content/AreaTitle: Shipyard", game.Screen());
			Player.SetResourceQty(Commodity.TITANIUM, 100);
			int modules = Ship.Modules.Count;

			game.Run("click Cargo", MouseAt(2, 0), "frames 2", "button 0", "frames 60");
			Assert.Equal("Cargo", Ship.GetModuleAt(new HexCoordinates(2, 0)).moduleName);
			Assert.Equal(100 - Cost("Cargo"), Titanium);
			Assert.Equal(modules + 1, Ship.Modules.Count);

			game.Run("button 1", "frames 200");
			Assert.Null(Ship.GetModuleAt(new HexCoordinates(2, 0)));
			Assert.Equal(100, Titanium);
			Assert.Equal(modules, Ship.Modules.Count);
			Assert.Equal(string.Empty, game.Faults());
		}
	}

	/// <summary>
	/// The shipyard builds nothing and charges nothing when the hold is short (and says so), on a
	/// cell beside no module, or for an engine with modules behind it (and says so); the bridge
	/// cannot be recycled.
	/// </summary>
	[Fact]
	public void Shipyard_RefusesWhatCannotBeBuiltOrRecycled()
	{
		using (var game = ScoutInShipyard(5))
		{
			game.Run("click Cargo", MouseAt(1, 0), "frames 2", "button 0", "frames 5");
			Assert.Null(Ship.GetModuleAt(new HexCoordinates(1, 0)));
			Assert.Contains("BuildMessages/Message: Need more Titanium", game.Screen());

			Player.SetResourceQty(Commodity.TITANIUM, 100);
			game.Run(MouseAt(3, 3), "frames 2", "button 0", "frames 5");
			Assert.Null(Ship.GetModuleAt(new HexCoordinates(3, 3)));

			game.Run("click Engine", MouseAt(0, 1), "frames 2", "button 0", "frames 5");
			Assert.Null(Ship.GetModuleAt(new HexCoordinates(0, 1)));
			Assert.Contains("BuildMessages/Message: Engines must be behind all other modules", game.Screen());
			Assert.Equal(100, Titanium);

			game.Run(MouseAt(0, 0), "frames 2", "button 1", "frames 5");
			Assert.NotNull(Ship.GetModuleAt(HexCoordinates.Origin));
			Assert.Contains("BuildMessages/Message: Bridge cannot be recycled", game.Screen());
			Assert.Equal(100, Titanium);
		}
	}

	/// <summary>
	/// Recycling a module also recycles (and refunds) the modules that only it joined to the ship.
	/// </summary>
	[Fact]
	public void Shipyard_RecyclingAModuleRecyclesItsOrphans()
	{
		using (var game = ScoutInShipyard(100))
		{
			game.Run("click Cargo", MouseAt(1, 0), "frames 2", "button 0", "frames 5", MouseAt(2, 1), "frames 2", "button 0", "frames 5");
			Assert.NotNull(Ship.GetModuleAt(new HexCoordinates(2, 1)));
			Assert.Equal(100 - 2 * Cost("Cargo"), Titanium);

			game.Run(MouseAt(1, 0), "frames 2", "button 1", "frames 240");
			Assert.Null(Ship.GetModuleAt(new HexCoordinates(1, 0)));
			Assert.Null(Ship.GetModuleAt(new HexCoordinates(2, 1)));
			Assert.Equal(100, Titanium);
			Assert.Equal(4, Ship.Modules.Count);
		}
	}

	/// <summary>
	/// A stock blueprint rebuilds the ship (the old modules refunded, the blueprint charged); the
	/// ship saved as a blueprint is written (JSON and picture) and listed as the player's own, and
	/// deleting it removes both files.
	/// </summary>
	[Fact]
	public void Blueprints_ApplyAStockOne_SaveTheShip_DeleteIt()
	{
		using (var game = Docked())
		{
			Player.SetResourceQty(Commodity.TITANIUM, 0);
			int worth = Ship.Modules.Sum(m => m.buildCost.Sum(c => c.quantity));
			game.Run("click Shipyard", "frames 60", "click Blueprints", "frames 30");
			Assert.Contains("BlueprintRow(Clone)/Label: Scout - Can build", game.Screen());

			game.Run("click Scout - Can build", "click BuildButton", "frames 30");
			Assert.Equal(new[] { "Bridge", "Engine", "Reactor", "Surveyor" }, Ship.Modules.Select(m => m.moduleName).OrderBy(n => n));
			Assert.Equal(worth - 105, Titanium);

			game.Run("click Blueprints", "frames 30", "set BlueprintName Courier", "set BlueprintDescription Fast and light", "click SaveButton", "frames 5");
			string folder = Path.Combine(game.SavePath, "blueprints");
			Assert.True(File.Exists(Path.Combine(folder, "Courier.json")));
			Assert.True(File.Exists(Path.Combine(folder, "Courier.png")));
			Assert.Contains("BlueprintRow(Clone)/Label: Courier (own) - Can build", game.Screen());

			game.Run("click DeleteButton", "frames 5");
			Assert.False(File.Exists(Path.Combine(folder, "Courier.json")));
			Assert.False(File.Exists(Path.Combine(folder, "Courier.png")));
			Assert.DoesNotContain("Courier (own)", game.Screen());
			Assert.Equal(string.Empty, game.Faults());
		}
	}

	/// <summary>
	/// A blueprint the ship and the hold cannot pay for is not built; a name that is no file name
	/// is not saved; a player blueprint naming a type other than module data is not loaded.
	/// </summary>
	[Fact]
	public void Blueprints_RefuseShortfallsBadNamesAndForeignTypes()
	{
		using (var game = ScoutInShipyard(0))
		{
			string folder = Path.Combine(game.SavePath, "blueprints");
			Directory.CreateDirectory(folder);
			File.WriteAllText(Path.Combine(folder, "Trojan.json"),
				"{\"bluePrintName\":\"Trojan\",\"moduleData\":[{\"$type\":\"System.IO.FileInfo, System.IO.FileSystem\",\"prefabName\":\"Bridge\"}]}");
			game.Run("click Blueprints", "frames 30");
			Assert.DoesNotContain("Trojan", game.Screen());

			game.Run("click Hauler - Cannot build", "click BuildButton", "send BlueprintPanel BuildSelected", "frames 5");
			Assert.Contains("Content/Message: Need more Titanium.", game.Screen());
			Assert.Equal(4, Ship.Modules.Count);

			game.Run("set BlueprintName bad/name", "click SaveButton", "frames 5");
			Assert.Contains("Content/Message: Enter a name for the blueprint", game.Screen());
			Assert.Single(Directory.GetFiles(folder));
		}
	}

	/// <summary>
	/// The station log lists the station notices only, newest first, when the station opens.
	/// </summary>
	[Fact]
	public void StationNews_ListsTheNoticesNewestFirst()
	{
		using (var game = new Harness().Run(NewGame))
		{
			game.Run("lua StationNotice(\"Older notice\")", "frames 120", "lua StationNotice(\"Newer notice\")");
			FlyToStation(game, 30f);
			game.Run("key E", "frames 120");
			string[] rows = game.Screen().Split('\n').Where(line => line.StartsWith("NewsRow(Clone)/Text: ")).ToArray();
			Assert.Equal(new[] { "NewsRow(Clone)/Text: Newer notice", "NewsRow(Clone)/Text: Older notice" }, rows.Select(r => r.Trim()));
		}
	}
}
