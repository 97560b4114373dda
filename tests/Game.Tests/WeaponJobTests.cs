using System;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

/// <summary>
/// The secondary weapons besides missiles, driven as a player drives the program: a hostile raider
/// is summoned beside the player's new ship, R cycles the secondary weapon (the HUD log names the
/// active one) and Space fires it: the beam burns while held, the axial cannon fires its charge
/// when let go, and drones built from titanium in a drone bay fly out and attack.
/// </summary>
public class WeaponJobTests
{
	private static readonly string[] NewGame =
	{
		"frames 90", "send MainMenu NewGame", "frames 5",
		"set NameField Ada", "set ShipField Dawn", "set DifficultySlider 1",
		"send NewGameMenu NewGame", "frames 180",
	};

	private const string Summon = "send InteractionManager Summon Raider";

	private static Ship Player => global::Player.PlayerShip;

	private static Ship Raider()
	{
		return GameWorld.ActiveShips.FirstOrDefault(ship => ship != null && ship.prefabName == "Raider");
	}

	private static float Hull(Ship ship)
	{
		return ship.Modules.Sum(module => module.Health.current);
	}

	private static string Exceptions(Harness game)
	{
		return string.Join("\n", game.Faults().Split('\n').Where(line => line.StartsWith("Exception:")));
	}

	/// <summary>
	/// Presses R until the HUD log says the weapon is the active secondary.
	/// </summary>
	private static void CycleTo(Harness game, string weapon)
	{
		for (int i = 0; i < 5 && ActiveSecondary(game) != weapon; i++)
		{
			game.Run("key R", "frames 2");
		}
		Assert.Equal(weapon, UnityEngine.Object.FindObjectOfType<InputController>().ActiveSecondary.WeaponName);
		Assert.Equal(weapon, ActiveSecondary(game));
	}

	/// <summary>
	/// The weapon the HUD log last named active.
	/// </summary>
	private static string ActiveSecondary(Harness game)
	{
		string log = game.Screen().Split('\n').FirstOrDefault(line => line.StartsWith("HudLog/text: ")) ?? string.Empty;
		string entry = log.Split(" / ").LastOrDefault(item => item.Contains("Active secondary: "));
		return entry?.Substring(entry.IndexOf("Active secondary: ") + "Active secondary: ".Length).Trim();
	}

	/// <summary>
	/// Beams lock for a second, then burn damage per energy times energy a second times the emitter's
	/// efficacy, every second Space is held; let go, the raider takes no more.
	/// </summary>
	[Fact]
	public void Beam_BurnsItsDamagePerSecondWhileHeld_StopsWhenLetGo()
	{
		using (var game = new Harness().Run(NewGame))
		{
			game.Run(Summon, "frames 60");
			CycleTo(game, "Lasers");
			Ship raider = Raider();

			game.Run("key Space 70");
			float locked = Hull(raider);
			game.Run("key Space 60");
			BeamSystem beams = Player.Beams;
			float dps = beams.DamagePerEnergy * beams.ModuleEnergyPerSecond * Player.Modules.OfType<BeamModule>().Single().Efficacy;
			Assert.True(dps >= 20f);
			Assert.InRange(locked - Hull(raider), dps * 0.95f, dps * 1.05f);

			float released = Hull(raider);
			game.Run("frames 60");
			Assert.True(Hull(raider) >= released);
			Assert.Equal(string.Empty, Exceptions(game));
		}
	}

	/// <summary>
	/// The axial cannon charges while Space is held (over the minimum of 1000 after 50 frames) and,
	/// let go, fires a straight shot ahead that hits for its charge times the damage per energy.
	/// </summary>
	[Fact]
	public void Axial_LetGoAfterChargingFiresAShotThatHitsForItsCharge()
	{
		using (var game = new Harness().Run(NewGame))
		{
			game.Run(Summon, "frames 60");
			CycleTo(game, "Axial Cannon");
			Ship raider = Raider();
			float hull = Hull(raider);

			// Charge while turning the bow onto the raider, then let go.
			for (int i = 0; i < 600 && (Player.Axial.charge < 1100f || Math.Abs(Bearing(raider)) > 1f); i++)
			{
				float bearing = Bearing(raider);
				game.Run(Math.Abs(bearing) <= 1f ? "key Space" : bearing > 0f ? "key Space+D" : "key Space+A");
			}
			float damage = Player.Axial.charge * Player.Axial.DPE;
			game.Run("frames 40");

			Assert.Equal(0f, Player.Axial.charge);
			Assert.InRange(hull - Hull(raider), damage - 0.5f, damage + 0.5f);
			Assert.Equal(string.Empty, Exceptions(game));
		}
	}

	/// <summary>
	/// A drone bay built in the shipyard turns titanium into drones (5 each, up to 4 a bay); with
	/// Drones active, Space launches them at the locked raider and they shoot it.
	/// </summary>
	[Fact]
	public void Drones_BuiltFromTitaniumInTheBay_LaunchAtTheRaiderAndAttack()
	{
		using (var game = new Harness().Run(NewGame))
		{
			Vector3 station = GameWorld.GetPersistent(Content.STATION_ID).transform.position;
			for (int i = 0; i < 200 && Vector3.Distance(Player.Position, station) > 30f; i++)
			{
				game.Run("key W 5");
			}
			game.Run("key E", "frames 120", "click Shipyard", "frames 60", "lua Give(\"TITANIUM\", 20)");
			Vector3 cell = Manager<Shipbuilder>.Instance.shipGrid.GetCell(2, -1).transform.position;
			Vector3 mouse = Manager<Shipbuilder>.Instance.shipCamera.WorldToScreenPoint(cell);
			game.Run("click " + Content.DRONE_BAY, FormattableString.Invariant($"mouse {mouse.x} {mouse.y}"), "frames 2", "button 0", "frames 60");
			Assert.Equal(Content.DRONE_BAY, Player.GetModuleAt(new HexCoordinates(2, -1)).moduleName);
			game.Run("click Launch", "frames 120");

			int titanium = global::Player.GetResourceQty(Commodity.TITANIUM);
			game.Run("lua Give(\"TITANIUM\", 40)", "frames 180");
			Assert.Equal(4, global::Player.GetResourceQty(Commodity.DRONES));
			Assert.Equal(titanium + 40 - 4 * 5, global::Player.GetResourceQty(Commodity.TITANIUM));

			game.Run(Summon, "frames 60");
			CycleTo(game, "Drones");
			Ship raider = Raider();
			float hull = Hull(raider);
			game.Run("key Space 60");
			Assert.True(global::Player.GetResourceQty(Commodity.DRONES) < 4);
			for (int i = 0; i < 40 && Hull(raider) >= hull; i++)
			{
				game.Run("frames 30");
			}
			Assert.True(Hull(raider) < hull);
			Assert.Equal(string.Empty, Exceptions(game));
		}
	}

	/// <summary>
	/// Degrees the raider lies to the right of the player's bow.
	/// </summary>
	private static float Bearing(Ship target)
	{
		Vector3 to = target.Position - Player.Position;
		to.y = 0f;
		Vector3 forward = Player.transform.forward;
		return Mathf.Atan2(forward.z * to.x - forward.x * to.z, forward.x * to.x + forward.z * to.z) * Mathf.Rad2Deg;
	}
}
