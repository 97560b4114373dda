using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

/// <summary>
/// The combat jobs, driven as a player drives the program: a hostile raider is summoned next to the
/// player's new ship (the game's own Summon, as its Lua console does), or the Ulooquo trader that
/// comes by two minutes into a game is met in play, then the mouse, the left and right buttons and
/// the weapon, shield and cloak keys do the rest. Then the rules those jobs rest on: crew lost to
/// hits, shots against shields, and what the cargo hold picks up.
/// </summary>
public class CombatJobTests
{
	private static readonly string[] NewGame =
	{
		"frames 90", "send MainMenu NewGame", "frames 5",
		"set NameField Ada", "set ShipField Dawn", "set DifficultySlider 1",
		"send NewGameMenu NewGame", "frames 180",
	};

	private const string Summon = "send InteractionManager Summon Raider";

	private static Ship Raider()
	{
		return GameWorld.ActiveShips.FirstOrDefault(ship => ship != null && ship.prefabName == "Raider");
	}

	private static Ship Trader()
	{
		return GameWorld.ActiveShips.FirstOrDefault(ship => ship != null && ship.Owner.teamId == TeamId.ULOOQUO);
	}

	/// <summary>
	/// A new game run until the Ulooquo trader, arrived at a planet two minutes in, has come within
	/// the distance of the player's ship on its patrol.
	/// </summary>
	private static Harness TraderWithin(float distance)
	{
		Harness game = new Harness().Run(NewGame).Run("frames 7500");
		for (int i = 0; i < 300 && (Trader() == null || Vector3.Distance(Trader().Position, Player.PlayerShip.Position) > distance); i++)
		{
			game.Run("frames 10");
		}
		return game;
	}

	private static float Hull(Ship ship)
	{
		return ship.Modules.Sum(module => module.Health.current);
	}

	/// <summary>
	/// The mouse command that points at the ship's bridge on the screen.
	/// </summary>
	private static string AimAt(Ship ship)
	{
		Vector3 screen = Camera.main.WorldToScreenPoint(ship.Bridge.transform.position);
		return string.Format(System.Globalization.CultureInfo.InvariantCulture, "mouse {0} {1}", screen.x, screen.y);
	}

	/// <summary>
	/// The keys that turn the player's ship toward the point (A or D, unless it lies ahead) and
	/// thrust (W), a few frames each.
	/// </summary>
	private static string[] FlyToward(Vector3 point)
	{
		Ship ship = Player.PlayerShip;
		Vector3 course = point - ship.Position;
		course.y = 0f;
		if (Vector3.Angle(ship.transform.forward, course) < 15f)
		{
			return new[] { "key W 5" };
		}
		return new[] { Vector3.Cross(ship.transform.forward, course).y > 0f ? "key D 5" : "key A 5", "key W 2" };
	}

	/// <summary>
	/// The exceptions the game logged (errors of other content are not this job's).
	/// </summary>
	private static string Exceptions(Harness game)
	{
		return string.Join("\n", game.Faults().Split('\n').Where(line => line.StartsWith("Exception:")));
	}

	private static List<ShipKilledEventArgs> Kills()
	{
		var kills = new List<ShipKilledEventArgs>();
		GameEventManager.ShipKilledEvent += (sender, args) => kills.Add(args);
		return kills;
	}

	[Fact]
	public void FirePrimary_TheLeftButtonShootsTheTurretAtTheMouse()
	{
		using (var game = new Harness().Run(NewGame))
		{
			game.Run(Summon, "frames 5");
			Ship raider = Raider();
			float hull = Hull(raider);

			for (int i = 0; i < 20 && Hull(raider) == hull; i++)
			{
				game.Run(AimAt(raider), "button 0 30");
			}

			Assert.True(Hull(raider) < hull);
			Assert.Equal(string.Empty, Exceptions(game));
		}
	}

	/// <summary>
	/// On a gamepad, the left trigger held steps the missile lock to the next hostile once, not once
	/// a frame.
	/// </summary>
	[Fact]
	public void Gamepad_TheLeftTriggerHeldStepsTheLockOnce()
	{
		using (var game = new Harness().Run(NewGame))
		{
			game.Run(Summon, Summon, "frames 60", "axis Right Stick Y Axis 1 1");
			ISecondaryWeapon missiles = Object.FindObjectOfType<InputController>().ActiveSecondary;
			ISecondaryTarget first = missiles.Target;
			var locks = new List<ISecondaryTarget>();
			for (int i = 0; i < 6; i++)
			{
				game.Run("axis Left Trigger 1 1");
				locks.Add(missiles.Target);
			}
			Assert.NotSame(first, Assert.Single(locks.Distinct()));
		}
	}

	[Fact]
	public void Secondary_TheNearestHostileIsLockedAndSpaceFiresMissilesAtIt()
	{
		using (var game = new Harness().Run(NewGame))
		{
			game.Run(Summon, "frames 60");
			Ship raider = Raider();
			Assert.Same(raider, Manager<GameUIManager>.Instance.edgedar.SecondaryLock);
			Assert.Contains("Active secondary: Missiles", game.Screen());
			float hull = Hull(raider);

			for (int i = 0; i < 10 && Hull(raider) == hull; i++)
			{
				game.Run("key Space 60");
			}

			Assert.True(Hull(raider) < hull);
			Assert.Equal(string.Empty, Exceptions(game));
		}
	}

	/// <summary>
	/// The trader that comes by, hailed with E and threatened, attacks: with F's shield up the bubble
	/// takes every hit and the hull none; cloaked with Y (the shield down), the ship is lost to the
	/// trader at the range it fights at, and no more hits land.
	/// </summary>
	[Fact]
	public void ShieldsAndCloak_FRaisesABubbleThatTakesEveryHit_YHidesTheShip()
	{
		using (Harness game = TraderWithin(30f))
		{
			Ship player = Player.PlayerShip;
			Ship trader = Trader();
			game.Run("key E", "frames 5", "click Leave this sector or be destroyed.", "frames 2", "click ContinueButton", "frames 30", "key F", "frames 30");
			Assert.True(player.Shields.ShieldsUp);
			float strength = player.Shields.Strength;
			float hull = Hull(player);
			for (int i = 0; i < 120 && player.Shields.Strength >= strength - 30f; i++)
			{
				game.Run("frames 10");
			}
			Assert.True(player.Shields.Strength < strength - 30f);
			Assert.True(player.Shields.ShieldsUp);
			Assert.True(Hull(player) >= hull);

			game.Run("key F", "key Y", "frames 60");
			Assert.False(player.Shields.ShieldsUp);
			Assert.True(player.Stealth.Cloaked);
			Assert.InRange(Vector3.Distance(trader.Position, player.Position), 20f, 60f);
			Assert.False(VisibilityManager.CanShipSee(trader, player.Visible));
			hull = Hull(player);
			game.Run("frames 300");
			Assert.True(Hull(player) >= hull);
			game.Run("key Y", "frames 10");
			Assert.False(player.Stealth.Cloaked);
			Assert.Equal(string.Empty, Exceptions(game));
		}
	}

	[Fact]
	public void Death_TheRaiderKillsTheUndefendedPlayer_GameOverFollowsAfterFourAndAHalfSeconds()
	{
		using (var game = new Harness().Run(NewGame))
		{
			List<ShipKilledEventArgs> kills = Kills();
			Ship player = Player.PlayerShip;
			ShipModule bridge = player.Bridge;
			game.Run(Summon);
			for (int i = 0; i < 720 && kills.Count == 0; i++)
			{
				game.Run("frames 10");
			}

			ShipKilledEventArgs kill = Assert.Single(kills);
			Assert.Same(player, kill.ship);
			Assert.Equal(Content.HOSTILE_TEAM, kill.aggressor);
			Assert.True(player == null);
			// The modules broken off with the bridge each shatter in a piece of their own.
			ShipModule[] wreck = bridge.transform.parent.GetComponentsInChildren<ShipModule>();
			Assert.True(wreck.Length > 1);
			game.Run("frames 70");
			Assert.All(wreck, module => Assert.True(module != null && module.transform.parent.GetComponent<ModuleShatter>() != null));
			game.Run("frames 180");
			Assert.DoesNotContain("Game Over", game.Screen());
			game.Run("frames 30");
			Assert.Contains("Content/title: Game Over", game.Screen());
			Assert.Equal(GameManager.GameContext.MODAL_DIALOG, GameManager.Context);
			Assert.Equal(string.Empty, Exceptions(game));
		}
	}

	/// <summary>
	/// Y fades the cloaked look in; Y again fades it out, and once the fade is done only the
	/// normal look shows, as it did before.
	/// </summary>
	[Fact]
	public void Cloak_TheCloakedLookShowsOnlyWhileCloakedOrFading()
	{
		using (var game = new Harness().Run(NewGame))
		{
			StealthEffect stealth = Player.PlayerShip.GetComponentInChildren<StealthEffect>();
			game.Run("frames 120");
			Assert.False(stealth.cloakedVisual.activeSelf);
			game.Run("key Y", "frames 60");
			Assert.True(Player.PlayerShip.Stealth.Cloaked);
			Assert.True(stealth.cloakedVisual.activeSelf);
			game.Run("key Y", "frames 90");
			Assert.False(stealth.cloakedVisual.activeSelf);
			Assert.True(stealth.visual.activeSelf);
		}
	}

	[Fact]
	public void Loot_TheShotDownTradersSalvageIsTractoredIntoTheHold()
	{
		using (Harness game = TraderWithin(150f))
		{
			List<ShipKilledEventArgs> kills = Kills();
			for (int i = 0; i < 80 && Trader() != null; i++)
			{
				game.Run(AimAt(Trader()), "button 0 30", "key Space 30");
			}
			Assert.Equal(TeamId.PLAYER, Assert.Single(kills).aggressor);

			// The wreck may fall beyond the hold's reach: the player flies to the nearest titanium.
			for (int i = 0; i < 400 && Player.GetResourceQty(Commodity.TITANIUM) == 0; i++)
			{
				ResourceDrop salvage = Object.FindObjectsOfType<ResourceDrop>()
					.Where(drop => drop.commodity == Commodity.TITANIUM)
					.OrderBy(drop => Vector3.Distance(drop.transform.position, Player.PlayerShip.Position))
					.FirstOrDefault();
				game.Run(salvage == null ? new[] { "frames 10" } : FlyToward(salvage.transform.position));
			}
			Assert.True(Player.GetResourceQty(Commodity.TITANIUM) > 0);
			Assert.Matches("HudLog/text: .*Picked up [0-9]+ TITANIUM", game.Screen());
			Assert.Equal(string.Empty, Exceptions(game));
		}
	}

	/// <summary>
	/// A hit on the player's ship costs crew only with more than six aboard; the chance grows with
	/// the damage, so a 500-point hit on the bridge always kills one.
	/// </summary>
	[Fact]
	public void CrewLoss_BigHitsKillCrewOnlyWhenMoreThanSixAreAboard()
	{
		using (var game = new Harness().Run(NewGame))
		{
			Ship player = Player.PlayerShip;
			int crew = Player.GetResourceQty(Commodity.CREW);
			Assert.True(crew > 6);

			player.OnDamage(player.Bridge.Health, 500f, Content.HOSTILE_TEAM);
			Assert.Equal(crew - 1, Player.GetResourceQty(Commodity.CREW));
			game.Run("frames 1");
			Assert.Contains("1 Crew Killed in Action", game.Screen());

			Player.AdjustResourceQty(Commodity.CREW, 6 - Player.GetResourceQty(Commodity.CREW));
			player.OnDamage(player.Bridge.Health, 500f, Content.HOSTILE_TEAM);
			Assert.Equal(6, Player.GetResourceQty(Commodity.CREW));
		}
	}

	/// <summary>
	/// A shot into a raised shield is absorbed when the shield holds at least its damage; a weaker
	/// shield lets it through to the hull. A shield knocked under a tenth collapses and cannot be
	/// raised again until it is back over a quarter.
	/// </summary>
	[Fact]
	public void Shields_AbsorbShotsTheyCanHold_CollapseUnderATenth()
	{
		using (var game = new Harness().Run(NewGame))
		{
			Ship player = Player.PlayerShip;
			ShieldBubble bubble = player.Shields.Bubble;
			game.Run("frames 120", "key F", "frames 30");
			Team hostile = TeamManager.GetTeam(Content.HOSTILE_TEAM);

			bubble.current = 50f;
			Projectile shot = Shoot(hostile, player, 30f);
			game.Run("frames 30");
			Assert.InRange(bubble.current, 18.5f, 20f);
			Assert.Equal(player.totalHealth, Hull(player), 1);
			Assert.False(shot.gameObject.activeSelf);

			Shoot(hostile, player, 30f);
			game.Run("frames 30");
			Assert.InRange(bubble.current, 18f, 19.5f);
			Assert.True(Hull(player) < player.totalHealth - 10f);

			bubble.TakeDamage(10f, hostile);
			Assert.False(player.Shields.ShieldsUp);
			bubble.current = 0.2f * bubble.maxHealth;
			player.Shields.ShieldsUp = true;
			Assert.False(player.Shields.ShieldsUp);
		}
	}

	/// <summary>
	/// Fires a pooled shot of the team from 20 units ahead of the ship straight at it.
	/// </summary>
	private static Projectile Shoot(Team team, Ship target, float damage)
	{
		Projectile shot = PoolingManager.GetInstance(Content.Plasma.name).GetComponent<Projectile>();
		shot.transform.position = target.Position + new Vector3(20f, 0f, 0f);
		shot.Rigidbody.velocity = new Vector3(-60f, 0f, 0f);
		shot.Owner.teamId = team.teamId;
		shot.damage = damage;
		shot.Range = 100f;
		return shot;
	}

	/// <summary>
	/// The hold scans for drops: one inside half the ship's radius is taken at once, one further
	/// out but in pickup range gets a tractor beam (as many as the ship has beams), one out of
	/// range is left.
	/// </summary>
	[Fact]
	public void Cargo_TakesCloseDropsAtOnce_TractorsThoseInRange_LeavesTheRest()
	{
		using (var game = new Harness().Run(NewGame))
		{
			Ship player = Player.PlayerShip;
			Drop close = DropAt(player.Position + new Vector3(player.Radius * 0.2f, 0f, 0f));
			Drop near = DropAt(player.Position + new Vector3(0f, 0f, player.Cargo.PickUpDistance - 10f));
			Drop second = DropAt(player.Position + new Vector3(0f, 0f, -(player.Cargo.PickUpDistance - 10f)));
			Drop far = DropAt(player.Position + new Vector3(player.Cargo.PickUpDistance + 30f, 0f, 0f));
			game.Run("frames 40");

			Assert.False(close.Collider.enabled);
			Assert.True((near.TractorBeam != null) ^ (second.TractorBeam != null));
			Assert.Null(far.TractorBeam);
			Assert.True(far.Collider.enabled);
		}
	}

	private static Drop DropAt(Vector3 position)
	{
		Drop drop = Object.Instantiate(Content.Salvage, Manager<GameManager>.Instance.transients);
		drop.transform.position = position;
		return drop;
	}
}
