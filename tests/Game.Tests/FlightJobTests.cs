/*
 * Plays the game through Harness scripts such as "frames N", "key X N", "mouse", "button", "send",
 * "set" and "lua". After each step, the tests check game state through static managers and through
 * the text returned by game.Screen(). Every test begins with the NewGame script, and most end by
 * requiring game.Faults() to be empty. PlaceShip and MouseOver stand in for flying the ship and
 * aiming the cursor, so the checks can go straight to the rule under test.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Flying and navigation, driven as a player drives the program: fly the ship, hop, the map with its
/// icons and notes, warp through a nexus, focus and interact, the HUD and its shortcuts; then the
/// rules these rest on (turbo needs its tech, a hop released too early fizzles, which nexus warps,
/// the hop's shock wave, the NPC hop, which interactable gets the focus).
/// </summary>
public class FlightJobTests
{
	/// <summary>
	/// Waits for the main menu, fills in the pilot name, ship name and difficulty, confirms, then
	/// waits 180 frames for the sector to be running.
	/// </summary>
	private static readonly string[] NewGame =
	{
		"frames 90", "send MainMenu NewGame", "frames 5",
		"set NameField Ada", "set ShipField Dawn", "set DifficultySlider 1",
		"send NewGameMenu NewGame", "frames 180",
	};

	/// <summary>
	/// Expression-bodied, so Player.PlayerShip is read again on every use.
	/// </summary>
	private static Ship Ship => Player.PlayerShip;

	private static CameraController Cameras => Player.Instance.cameraController;

	/// <summary>
	/// Places the player ship at a point of its sector (what flying there would do).
	/// </summary>
	private static void PlaceShip(Harness game, Vector3 position)
	{
		Ship.transform.position = position;
		// Zeroes the velocity so physics does not carry the ship away from the point it was placed
		// at.
		Ship.Rigid.velocity = Vector3.zero;
		// Two frames let the focus and prompt update before the caller asserts on them.
		game.Run("frames 2");
	}

	/// <summary>
	/// Moves the mouse over a map icon, as the map camera shows it.
	/// </summary>
	private static void MouseOver(Harness game, Vector3 mapPosition)
	{
		// Projects through the map camera, not the flight camera, because the icons are drawn for
		// the map view.
		Vector3 screen = Cameras.mapCamera.WorldToScreenPoint(mapPosition);
		// InvariantCulture keeps a dot as the decimal separator in the mouse command whatever the
		// locale. The 30 frames let the tip appear.
		game.Run(string.Format(CultureInfo.InvariantCulture, "mouse {0} {1}", screen.x, screen.y), "frames 30");
	}

	[Fact]
	public void Fly_ThrustTurnCruiseAndZoom()
	{
		using (var game = new Harness().Run(NewGame))
		{
			float energy = Ship.Reactor.Energy;
			// Holds W for 60 frames: the ship must move and gain speed along +z and spend reactor
			// energy.
			game.Run("key W 60");
			Assert.True(Ship.Position.z > 1f);
			Assert.True(Ship.Rigid.velocity.z > 1f);
			Assert.True(Ship.Reactor.Energy < energy);

			game.Run("key D 60");
			Assert.True(Ship.transform.forward.x > 0.1f);

			// C turns cruise on, which holds thrust at 1. A single S press turns it off.
			game.Run("key C", "frames 60");
			Assert.True(InputController.CruiseOn);
			Assert.Contains("Auto-thrust engaged", game.Screen());
			Assert.Equal(1f, Ship.Engines.ThrustImpulse);
			game.Run("key S", "frames 2");
			Assert.False(InputController.CruiseOn);

			// Holding Minus zooms the camera out past an elevation of 600.
			game.Run("key Minus 30", "frames 120");
			Assert.True(Cameras.Elevation > 600f);
			Assert.Equal(string.Empty, game.Faults());
		}
	}

	[Fact]
	public void Hopper_ChargeAndJump()
	{
		using (var game = new Harness().Run(NewGame))
		{
			Assert.True(Ship.Engines.IsHopperReady);
			// Holding H for 90 frames starts a HopTransition; the ship is still at the origin
			// until it completes.
			game.Run("key H 90");
			var hop = Assert.IsType<HopTransition>(GameManager.Transition);
			Assert.Equal(Vector3.zero, Ship.Position);

			game.Run("frames 120");
			Assert.Null(GameManager.Transition);
			// After the hop it lands between 200 and 600 along z, and the hopper is ready again.
			Assert.True(Ship.Position.z > 200f && Ship.Position.z <= 600f);
			Assert.True(Ship.Engines.IsHopperReady);
			Assert.Equal(string.Empty, game.Faults());
		}
	}

	[Fact]
	public void Map_ShowsTheIconsTipsAndCursorCoordinates()
	{
		using (var game = new Harness().Run(NewGame))
		{
			// M switches to map mode: the camera rises above 5000 and the map camera is switched
			// on.
			game.Run("key M", "frames 120");
			Assert.True(MapManager.IsMapMode);
			Assert.True(Cameras.Elevation > 5000f);
			Assert.True(Cameras.mapCamera.gameObject.activeSelf);

			MapIcon planet = null;
			// Keeps the last visible planet icon found.
			foreach (MapIcon icon in MapManager.AllIcons)
			{
				if (icon is PlanetIcon && icon.IsVisible)
				{
					planet = icon;
				}
			}
			Assert.NotNull(planet);
			Assert.Contains(MapManager.AllIcons, icon => icon is NexusIcon && icon.persistentId == "HOME_NEXUS");
			MapIcon ship = MapManager.AllIcons.First(icon => icon is PlayerShipIcon);

			MouseOver(game, planet.transform.position);
			Assert.Contains("MapTip(Clone)/text: Unscanned planet", game.Screen());
			MouseOver(game, ship.transform.position);
			// At its starting point the ship reads 0.50 x 0.50. The AU figure is matched only as 0
			// followed by two digits.
			Assert.Matches(@"MapCanvas/MapCursorCoordinates: Coordinates: <mspace=2.2em>0\.50 x 0\.50</mspace> / <mspace=2.2em>0\.\d\d</mspace> AU", game.Screen());

			// Dragging with button 0 pans the map the other way.
			game.Run("button 0 2", "mouse 1060 540", "button 0 2");
			// The cursor was moved to x 1060 between the button presses, and the pan offset comes
			// out negative.
			Assert.True(Cameras.PanOffset.x < 0f);

			// Leaving through the taskbar button must also bring the elevation back below 600.
			game.Run("send Taskbar MapToggle", "frames 120");
			Assert.False(MapManager.IsMapMode);
			Assert.True(Cameras.Elevation < 600f);
			Assert.Equal(string.Empty, game.Faults());
		}
	}

	[Fact]
	public void PlayerNote_WrittenOnTheMapSavedWithTheLogAndDeleted()
	{
		using (var game = new Harness().Run(NewGame))
		{
			// Right-clicking (button 1) on the map creates a PLAYER_NOTE log item and opens its
			// panel as a modal dialog.
			game.Run("key M", "frames 120", "mouse 700 300", "frames 2", "button 1", "frames 30");
			LogItem note = LogManager.LogItems.Find(item => item.logType == LogItemType.PLAYER_NOTE);
			Assert.NotNull(note);
			Assert.Equal(GameManager.GameContext.MODAL_DIALOG, GameManager.Context);

			game.Run("set editField Derelict here", "send PlayerNotePanel SaveAndClose", "frames 60");
			Assert.Equal("Derelict here", note.text);
			Assert.Equal(GameManager.GameContext.IN_GAME, GameManager.Context);
			Assert.Contains("Text: Derelict here", game.Screen());
			// The note text must also reach the log data of a quick save.
			GameData saved = GameManager.QuickSave();
			Assert.Contains(saved.logData, item => item.logType == LogItemType.PLAYER_NOTE && item.text == "Derelict here");

			// Right-clicking the same pixel again opens the note drawn there.
			game.Run("button 1", "frames 30");
			Assert.Equal("Derelict here", Object.FindObjectOfType<PlayerNotePanel>().editField.text);
			// Delete removes both the log item and its NoteMapIcon.
			game.Run("send PlayerNotePanel Delete", "frames 60");
			Assert.DoesNotContain(LogManager.LogItems, item => item.logType == LogItemType.PLAYER_NOTE);
			Assert.Null(Object.FindObjectOfType<NoteMapIcon>());
			Assert.Equal(string.Empty, game.Faults());
		}
	}

	[Fact]
	public void Nexus_WarpsToTheFreeSectorAndBack()
	{
		using (var game = new Harness().Run(NewGame))
		{
			string home = GameWorld.PlayerSector.SectorId;
			SuperCoordinates start = null, end = null;
			// Captures the warp's start and end coordinates so they can be compared with the
			// sectors.
			GameEventManager.WarpNexusEvent += (sender, args) => { start = args.start; end = args.end; };
			var nexus = (WarpNexus)GameWorld.GetPersistent("HOME_NEXUS");
			PlaceShip(game, nexus.Position + new Vector3(0f, 0f, 20f));
			Assert.Contains("InteractionPrompt/text: Interact to warp to", game.Screen());

			// 240 frames let the warp finish. Afterwards the ship's scale must be back to one and
			// no transition may remain.
			game.Run("key E", "frames 240");
			Assert.NotEqual(home, GameWorld.PlayerSector.SectorId);
			Assert.NotNull(GameWorld.GetPersistent("FAR_NEXUS"));
			Assert.Null(GameManager.Transition);
			Assert.Equal(Vector3.one, Ship.transform.localScale);
			Assert.Equal(GameWorld.PlayerSector.SectorId, end.GetSectorId());
			Assert.Equal(home, start.GetSectorId());
			// Accepts the used flag either on the live nexus or in the home sector's saved
			// WarpNexusData.
			Assert.True(nexus.used || GameManager.GameData.GetSectorData(home).persistents.Exists(p => p is WarpNexusData w && w.used));
			Assert.Contains("InteractionPrompt/title: Far Nexus", game.Screen());

			// The far sector's nexus leads back to the home sector.
			game.Run("key E", "frames 240");
			Assert.Equal(home, GameWorld.PlayerSector.SectorId);
			Assert.Equal(string.Empty, game.Faults());
		}
	}

	[Fact]
	public void Interaction_TheNearestObjectTakesTheFocusAndInteracts()
	{
		using (var game = new Harness().Run(NewGame))
		{
			// 15 units behind the station is close enough for it to take the focus and show the
			// dock prompt.
			PlaceShip(game, GameWorld.GetPersistent(Host.Content.STATION_ID).Position + new Vector3(0f, 0f, -15f));
			Assert.IsType<DockingStation>(Player.Interactable);
			string screen = game.Screen();
			Assert.Contains("InteractionPrompt/title: Station", screen);
			Assert.Contains("InteractionPrompt/text: Interact to dock", screen);

			game.Run("key E", "frames 60");
			Assert.True(Manager<GameUIManager>.Instance.stationScreen.StationOpen);
			Assert.Equal(string.Empty, game.Faults());
		}
	}

	[Fact]
	public void Hud_ToggleShipInfoAndTaskbar()
	{
		using (var game = new Harness().Run(NewGame))
		{
			GameUIManager ui = Manager<GameUIManager>.Instance;
			// F1 clears playerHUDPref and fades the non-essential HUD to alpha 0; a second press
			// restores alpha 1.
			game.Run("key F1", "frames 60");
			Assert.False(ui.playerHUDPref);
			Assert.Equal(0f, ui.nonEssentialHUD.GetComponent<CanvasGroup>().alpha);
			game.Run("key F1", "frames 60");
			Assert.Equal(1f, ui.nonEssentialHUD.GetComponent<CanvasGroup>().alpha);

			game.Run("key I", "frames 30");
			Assert.True(ui.shipInfoPanel.IsOpen);
			game.Run("key I", "frames 30");
			Assert.False(ui.shipInfoPanel.IsOpen);
			Assert.Equal(string.Empty, game.Faults());
		}
	}

	[Fact]
	public void Turbo_OnlyWithTheTurboTech_ToggledOrHeldWithShift()
	{
		using (var game = new Harness().Run(NewGame))
		{
			// Without the tech, T leaves turbo off.
			game.Run("key T", "frames 2");
			Assert.False(Ship.Engines.TurboOn);

			TechnologyManager.AddTech(Player.Team, TechnologyManager.GetTech("ENGINES_TURBO_1"));
			// Two frames after the tech is granted, turbo reads on with no further key press; T
			// then turns it off.
			game.Run("frames 2");
			Assert.True(Ship.Engines.TurboOn);
			game.Run("key T", "frames 2");
			Assert.False(Ship.Engines.TurboOn);
			// Holding LeftShift turns turbo on only while it is held; two frames after release it
			// is off again.
			game.Run("key LeftShift 10");
			Assert.True(Ship.Engines.TurboOn);
			game.Run("frames 2");
			Assert.False(Ship.Engines.TurboOn);
		}
	}

	[Fact]
	public void Hop_ReleasedBeforeTheChargeTurnsPositive_Fizzles()
	{
		using (var game = new Harness().Run(NewGame))
		{
			// Releasing H after 10 frames still starts a HopTransition, but the charge has
			// stopped.
			game.Run("key H 10", "frames 1");
			Assert.IsType<HopTransition>(GameManager.Transition);
			Assert.False(Ship.Engines.HopperCharging);
			game.Run("frames 90");
			Assert.Null(GameManager.Transition);
			// The transition ends with the ship still within 1 unit of the origin and a hop
			// distance of 0.
			Assert.True(Ship.Position.magnitude < 1f);
			Assert.Equal(0f, Ship.Engines.HopDistance);
		}
	}

	/// <summary>
	/// An inactive nexus and a navigator nexus without its technology say so and do not warp.
	/// </summary>
	[Fact]
	public void Nexus_InactiveOrNavigatorWithoutTech_DoesNotWarp()
	{
		using (var game = new Harness().Run(NewGame))
		{
			string home = GameWorld.PlayerSector.SectorId;
			var nexus = (WarpNexus)GameWorld.GetPersistent("HOME_NEXUS");
			// An inactive nexus shows "(inactive)" in its title, and E starts no transition.
			nexus.active = false;
			PlaceShip(game, nexus.Position + new Vector3(0f, 0f, 20f));
			Assert.Contains("InteractionPrompt/title: Warp Nexus (inactive)", game.Screen());
			game.Run("key E", "frames 120");
			Assert.Null(GameManager.Transition);

			nexus.active = true;
			// An active navigator nexus without its technology names that technology in its
			// prompt, and the sector stays the same.
			nexus.isNavigator = true;
			game.Run("frames 2");
			Assert.Contains("InteractionPrompt/text: Needs the Nexus Navigator technology", game.Screen());
			game.Run("key E", "frames 120");
			Assert.Equal(home, GameWorld.PlayerSector.SectorId);
		}
	}

	/// <summary>
	/// The interactable in range with the highest priority gets the focus; in ghost mode none does
	/// and the prompt goes.
	/// </summary>
	[Fact]
	public void Focus_GoesToTheHighestPriority_NoneInGhostMode()
	{
		using (var game = new Harness().Run(NewGame))
		{
			var nexus = (WarpNexus)GameWorld.GetPersistent("HOME_NEXUS");
			// At 30 units from the nexus the focus is a NexusNavigator; at z 1000 nothing is in
			// range.
			PlaceShip(game, nexus.Position + new Vector3(0f, 0f, 30f));
			Assert.IsType<NexusNavigator>(Player.Interactable);
			PlaceShip(game, new Vector3(0f, 0f, 1000f));
			Assert.Null(Player.Interactable);

			PlaceShip(game, nexus.Position + new Vector3(0f, 0f, 30f));
			// Ghost mode clears the focus even in range, and no InteractionPrompt line is left on
			// screen.
			Player.GhostMode = true;
			game.Run("frames 2");
			Assert.Null(Player.Interactable);
			Assert.DoesNotContain("InteractionPrompt/", game.Screen());
		}
	}
}
