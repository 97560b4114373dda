using System.Linq;
using Host;
using UnityEngine;
using Xunit;

/// <summary>
/// The automatic defences, met as a player meets them: a hostile carrier is summoned beside the new
/// ship (the game's own Summon), whose AI sends its fighter squadrons at the player, and the havok
/// module of an escort laid beside the player (the game's own Lua InjectPersistentNear) shoots them
/// down; a hostile mine is laid beside the player
/// (the game's own Lua InjectPersistentNear) and blows up under the ship.
/// </summary>
public class DefenceJobTests
{
	private static readonly string[] NewGame =
	{
		"frames 90", "send MainMenu NewGame", "frames 5",
		"set NameField Ada", "set ShipField Dawn", "set DifficultySlider 1",
		"send NewGameMenu NewGame", "frames 180",
	};

	private static Ship Carrier()
	{
		return GameWorld.ActiveShips.FirstOrDefault(ship => ship != null && ship.prefabName == Content.CARRIER);
	}

	private static float Hull(Ship ship)
	{
		return ship.Modules.Sum(module => module.Health.current);
	}

	private static string Exceptions(Harness game)
	{
		return string.Join("\n", game.Faults().Split('\n').Where(line => line.StartsWith("Exception:")));
	}

	[Fact]
	public void Fighters_TheCarrierLaunchesASquadronThatShootsThePlayer()
	{
		using (var game = new Harness().Run(NewGame))
		{
			Ship player = Player.PlayerShip;
			float hull = Hull(player);
			game.Run("send InteractionManager Summon Carrier", "frames 5");
			float carrierHull = Hull(Carrier());
			for (int i = 0; i < 60 && Hull(player) == hull; i++)
			{
				game.Run("frames 10");
			}

			Assert.NotEmpty(Object.FindObjectsOfType<Fighter>());
			Assert.True(Hull(player) < hull);
			Assert.Equal(carrierHull, Hull(Carrier()));
			game.Run("frames 60");
			Assert.Equal(Carrier().GetComponentInChildren<FighterModule>().MaxFighters, Object.FindObjectsOfType<Fighter>().Length);
			Assert.Equal(string.Empty, Exceptions(game));
		}
	}

	/// <summary>
	/// A carrier laid 500 units off, beyond missile range but within its fighters' reach, sends its
	/// squadron from there.
	/// </summary>
	[Fact]
	public void Fighters_TheCarrierLaunchesFromBeyondMissileRange()
	{
		using (var game = new Harness().Run(NewGame))
		{
			Ship player = Player.PlayerShip;
			game.Run("lua InjectPersistentNear(\"Carrier\", \"" + player.persistentId + "\", 500, \"CARRIER_1\")", "frames 5");
			Ship carrier = Carrier();
			for (int i = 0; i < 60 && Object.FindObjectsOfType<Fighter>().Length == 0; i++)
			{
				game.Run("frames 10");
			}

			Assert.NotEmpty(Object.FindObjectsOfType<Fighter>());
			Assert.True(Vector3.Distance(carrier.Position, player.Position) > carrier.Missiles.Range);
			Assert.Equal(string.Empty, Exceptions(game));
		}
	}

	/// <summary>
	/// The escort's havok module fires flak at the carrier's fighters as they close in; the bursts
	/// bring them down (the player's turrets stay silent: no button is pressed).
	/// </summary>
	[Fact]
	public void Havok_TheEscortsFlakShootsDownTheFightersComingIn()
	{
		using (var game = new Harness().Run(NewGame))
		{
			game.Run("lua InjectPersistentNear(\"Escort\", \"" + Player.PlayerShip.persistentId + "\", 10, \"ESCORT\")", "send InteractionManager Summon Carrier");
			var fighters = new System.Collections.Generic.HashSet<Fighter>();
			int downed = 0;
			for (int i = 0; i < 60 && downed == 0; i++)
			{
				game.Run("frames 10");
				foreach (Fighter fighter in Object.FindObjectsOfType<Fighter>())
				{
					if (fighters.Add(fighter))
					{
						fighter.Health.OnKilled += health => downed++;
					}
				}
			}

			Assert.True(downed > 0);
			Assert.NotEmpty(Object.FindObjectsOfType<HavokBurst>());
			Assert.Equal(string.Empty, Exceptions(game));
		}
	}

	[Fact]
	public void Mine_ArmsBesideThePlayer_BlowsUpUnderTheShip_AndIsSpent()
	{
		using (var game = new Harness().Run(NewGame))
		{
			Ship player = Player.PlayerShip;
			float hull = Hull(player);
			game.Run("lua InjectPersistentNear(\"Mine\", \"" + player.persistentId + "\", 8, \"MINE_1\")", "frames 10");
			Assert.NotNull(GameWorld.GetPersistent("MINE_1"));
			game.Run("frames 120");

			Assert.True(Hull(player) < hull);
			Assert.True(GameWorld.GetPersistent("MINE_1") == null);
			Assert.Equal(string.Empty, Exceptions(game));
		}
	}
}
