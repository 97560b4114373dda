// Combat content: the physics layers, a hostile raider with its AI, the player ship's missile, shield and cloak
// modules, the missile, shield bubble and blast prefabs, the pooled effects the code asks for by name, and the loot.
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	public static partial class Content
	{
		/// <summary>
		/// The hostile team the raider flies for (hostile to the player from the start).
		/// </summary>
		public const TeamId HOSTILE_TEAM = TeamId.SAURID;
		public const string RAIDER = "Raider";
		/// <summary>
		/// The physics layers the code names (Unity keeps them in the project settings).
		/// </summary>
		public const int SHIP_LAYER = 8, OBSTACLE_LAYER = 9, DRONE_LAYER = 10, MISSILE_LAYER = 11, DROP_LAYER = 12;

		/// <summary>
		/// Module prefab names and the hex cell each takes on the player ship, next to the start layout.
		/// </summary>
		private static readonly (string name, int x, int y)[] PlayerCombatLayout =
		{
			("Missile Launcher", -1, -1), ("Shield", 1, 1), ("Cloak", -1, 1),
		};

		private static readonly (string name, int x, int y)[] RaiderLayout =
		{
			("Bridge", 0, 0), ("Turret", 0, 1), ("Engine", 0, -1), ("Reactor", -1, 0),
		};

		/// <summary>
		/// A small, lightly built hostile warship with a turret, flown by ShipAI; its wreck drops salvage.
		/// </summary>
		public static Ship Raider { get; private set; }
		public static ShieldBubble ShieldBubble { get; private set; }
		/// <summary>
		/// The player's missile blasts, one per missile tech level (TechnologyManager.missileBlastPrefabs).
		/// </summary>
		public static List<GameObject> MissileBlasts { get; private set; }
		public static ResourceDrop Salvage { get; private set; }

		/// <summary>
		/// Builds the combat content; runs at the end of Build.
		/// </summary>
		private static void Combat()
		{
			LayerMask.SetLayerName(SHIP_LAYER, "Ship");
			LayerMask.SetLayerName(OBSTACLE_LAYER, "Obstacle");
			LayerMask.SetLayerName(DRONE_LAYER, "Drone");
			LayerMask.SetLayerName(MISSILE_LAYER, "Missile");
			LayerMask.SetLayerName(DROP_LAYER, "Drop");
			// Shots pass through what they hit and report it (Projectile.OnTriggerEnter).
			Plasma.GetComponent<SphereCollider>().isTrigger = true;

			List<GameObject> effects = new List<GameObject>
			{
				Effect("Small Destruction", true), Effect("Medium Ship Death", true), Effect("Large Ship Death", true),
				Effect("Capital Ship Death", true), Effect("Hull Collision", true), Effect("Module Death", true),
				Effect("Missile Blast", false), Effect("Havok Burst", false), Effect("Havok Burst Heavy", false),
			};
			Rigidbody collision = effects[4].AddComponent<Rigidbody>();
			collision.useGravity = false;

			// Blasts: the missile's area damage.
			GameObject blast = effects[6];
			blast.AddComponent<Rigidbody>().useGravity = false;
			AOEBurst aoe = blast.AddComponent<AOEBurst>();
			aoe.blastRadius = 15f;
			aoe.damageLayers = LayerMask.GetMask("Ship", "Obstacle", "Drone");
			MissileBlasts = new List<GameObject> { blast, blast, blast, blast };

			foreach (GameObject burst in new[] { effects[7], effects[8] })
			{
				burst.AddComponent<HavokBurst>();
			}

			GameObject burn = Host.Build.Prefab("Hull Burn");
			burn.AddComponent<BurnEffect>();
			Particles(burn, true);
			effects.Add(burn);

			GameObject shatter = Pool(Host.Build.Prefab("Module Shatter"), 4, 40);
			shatter.AddComponent<Rigidbody>().useGravity = false;
			shatter.AddComponent<ModuleShatter>().deathPrefab = effects[5];
			effects.Add(shatter);

			GameObject destruction = Host.Build.Prefab("Module Destruction");
			destruction.AddComponent<Rigidbody>().useGravity = false;
			destruction.AddComponent<ModuleDestruction>().shatterPrefab = shatter;
			effects.Add(destruction);

			GameObject tractor = Host.Build.Prefab("Tractor Beam");
			tractor.AddComponent<TractorBeam>().lineRenderer = tractor.AddComponent<LineRenderer>();
			effects.Add(tractor);

			effects.Add(Pool(Host.Build.Prefab("AI Warp Out"), 1, 10));
			effects[effects.Count - 1].AddComponent<AIWarpOut>();

			GameObject havokShot = Pool(Host.Build.Prefab("Havok Projectile"), 4, 40);
			havokShot.AddComponent<Rigidbody>().useGravity = false;
			havokShot.AddComponent<SphereCollider>().isTrigger = true;
			havokShot.AddComponent<HavokProjectile>();
			effects.Add(havokShot);

			effects.Add(MakeMissile());
			ShieldBubble = MakeShieldBubble();
			Salvage = MakeSalvage();

			foreach (GameObject effect in effects)
			{
				Host.Build.Finish(effect, false);
			}
			Pooled.AddRange(effects);

			// The player ship's missile launcher, shield and cloak, and the raider.
			foreach ((string name, int x, int y) in PlayerCombatLayout)
			{
				GameObject prefab = Host.Build.Prefab(name);
				Modules.Add(CombatModule(prefab, name));
				Host.Build.Finish(prefab, false);
				PlaceOnGrid(CombatModule(Host.Build.Child(PlayerShip.moduleContainer.gameObject, name), name), x, y);
			}
			PlayerShip.gameObject.AddComponent<ShieldSystem>();
			// Cloaked, the ship's visibility (1, and 0.005 a module) falls to 0.01 or less: sensors of 1200
			// see it within 12 units at most, closer than a raider fights (20 to 60).
			PlayerShip.gameObject.AddComponent<StealthSystem>().cloakedVisModifier = -1.05f;
			Host.Build.Finish(PlayerShip.gameObject, false);

			Raider = Ship(Host.Build.Prefab(RAIDER), HOSTILE_TEAM, RaiderLayout);
			Raider.prefabName = RAIDER;
			Raider.dropType = DropType.SALVAGE;
			Raider.bridgeDropTypes = new List<DropType> { DropType.SALVAGE };
			foreach (ShipModule module in Raider.moduleContainer.GetComponentsInChildren<ShipModule>(true))
			{
				module.Health.maxHealth = 60f;
				module.Health.current = 60f;
			}
			Raider.gameObject.AddComponent<ShipAI>();
			Host.Build.Finish(Raider.gameObject, false);
			Persistents.Add(Raider);

			// Ship modules are on the Ship layer, which the AI's threat scans look at.
			foreach (ShipModule module in Modules)
			{
				module.gameObject.layer = SHIP_LAYER;
			}
			foreach (PersistentObject persistent in Persistents)
			{
				ShipLayer(persistent.gameObject);
			}
			foreach (GameSector sector in Sectors)
			{
				ShipLayer(sector.gameObject);
			}
		}

		/// <summary>
		/// The drop tables (DropManager.dropTables): every piece of a wreck drops salvage.
		/// </summary>
		public static Dictionary<DropType, List<DropFrequency>> DropTables()
		{
			return new Dictionary<DropType, List<DropFrequency>>
			{
				{
					DropType.SALVAGE, new List<DropFrequency>
					{
						new DropFrequency { drop = Salvage, frequency = 1 },
					}
				},
			};
		}

		/// <summary>
		/// Stats every team's weapons, shields and sensors read besides the defaults.
		/// </summary>
		public static List<BaseStat> CombatStats()
		{
			var stats = new List<BaseStat>();
			foreach ((Stat stat, int value) in new[]
			{
				(Stat.PLASMA_ACCURACY, 100), (Stat.MISSILES_DAMAGE, 30), (Stat.MISSILES_RANGE, 400), (Stat.MISSILES_SPEED, 80),
				(Stat.MISSILES_TURN, 180), (Stat.MISSILES_MAX_MODULE, 4), (Stat.SHIELDS_MODULE_CHARGE, 100),
				(Stat.SHIELDS_MODULE_RATE, 20),
			})
			{
				stats.Add(new BaseStat { stat = stat, value = value });
			}
			return stats;
		}

		private static void ShipLayer(GameObject root)
		{
			foreach (ShipModule module in root.GetComponentsInChildren<ShipModule>(true))
			{
				module.gameObject.layer = SHIP_LAYER;
			}
		}

		/// <summary>
		/// A module of the combat kinds (missile launcher, shield, cloak) with its part and health.
		/// </summary>
		private static ShipModule CombatModule(GameObject go, string kind)
		{
			ModulePart(go);
			go.layer = SHIP_LAYER;
			ShipModule module;
			switch (kind)
			{
				case "Missile Launcher":
					MissileModule launcher = go.AddComponent<MissileModule>();
					launcher.missilePrefab = Pooled.Find(p => p.name == "Missile");
					launcher.fabricationTime = 2f;
					launcher.statValues = new List<ModuleStat>();
					module = launcher;
					break;
				case "Shield":
					module = go.AddComponent<ShieldModule>();
					break;
				default:
					module = go.AddComponent<StealthModule>();
					StealthEffect stealth = go.AddComponent<StealthEffect>();
					stealth.visual = Host.Build.Child(go, "Visual");
					stealth.cloakedVisual = Host.Build.Child<Renderer>(go, "Cloaked Visual").gameObject;
					break;
			}
			return Named(module, kind);
		}

		/// <summary>
		/// A homing missile: its own health (shot down or spent, it bursts), a trigger and the team that fired it.
		/// </summary>
		private static GameObject MakeMissile()
		{
			GameObject go = Pool(Host.Build.Prefab("Missile"), 4, 40);
			go.layer = MISSILE_LAYER;
			go.AddComponent<Rigidbody>().useGravity = false;
			go.AddComponent<SphereCollider>().isTrigger = true;
			go.AddComponent<Owner>();
			Health health = go.AddComponent<Health>();
			health.maxHealth = 5f;
			Missile missile = go.AddComponent<Missile>();
			missile.detonateRange = 4f;
			missile.detonatePrefab = MissileBlasts[0];
			return go;
		}

		/// <summary>
		/// The shield bubble every team raises (TeamManager.defaultShieldBubble): a trigger sphere, the
		/// force field it lights on hits, and particles whose start colour has two alpha keys.
		/// </summary>
		private static ShieldBubble MakeShieldBubble()
		{
			GameObject go = Host.Build.Prefab("Shield Bubble");
			// The bubble's scale is (ship radius + 1.5) x 2, so this radius puts its edge at 3 x (ship radius
			// + 1.5), 12 units round the player ship: a shot (5 to 6 units a physics step) touches it a step
			// or more before it could touch a module (within 3 units).
			SphereCollider sphere = go.AddComponent<SphereCollider>();
			sphere.isTrigger = true;
			sphere.radius = 1.5f;
			go.AddComponent<Forge3D.Forcefield>();
			go.AddComponent<AudioSource>();
			ParticleSystem particles = Host.Build.Child<ParticleSystem>(go, "Particles");
			Gradient gradient = new Gradient();
			gradient.SetKeys(
				new[] { new GradientColorKey(new Color(0.3f, 0.6f, 1f), 0f), new GradientColorKey(new Color(0.3f, 0.6f, 1f), 1f) },
				new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) });
			ParticleSystem.MainModule main = particles.main;
			main.startColor = gradient;
			ShieldBubble bubble = go.AddComponent<ShieldBubble>();
			bubble.maxHealth = 1f;
			Host.Build.Finish(go, false);
			return bubble;
		}

		/// <summary>
		/// A crate of titanium salvage on the Drop layer, which cargo scans look for.
		/// </summary>
		private static ResourceDrop MakeSalvage()
		{
			GameObject go = Host.Build.Prefab("Salvage");
			go.layer = DROP_LAYER;
			Rigidbody rigid = go.AddComponent<Rigidbody>();
			rigid.useGravity = false;
			rigid.drag = 1f;
			go.AddComponent<SphereCollider>().isTrigger = true;
			ResourceDrop drop = go.AddComponent<ResourceDrop>();
			drop.commodity = Commodity.TITANIUM;
			drop.minAmount = 5;
			drop.maxAmount = 15;
			drop.maxAge = 60f;
			Host.Build.Finish(go, false);
			return drop;
		}

		/// <summary>
		/// A pooled one-shot effect: particles that play once and then hand it back to its pool.
		/// </summary>
		private static GameObject Effect(string name, bool autodestruct)
		{
			GameObject go = Pool(Host.Build.Prefab(name), 1, 20);
			Particles(go, !autodestruct);
			if (autodestruct)
			{
				go.AddComponent<ParticleAutodestruct>().minLife = 0.5f;
			}
			return go;
		}

		private static void Particles(GameObject go, bool loop)
		{
			ParticleSystem particles = Host.Build.Child<ParticleSystem>(go, "Particles");
			ParticleSystem.MainModule main = particles.main;
			main.loop = loop;
			main.duration = 0.5f;
			main.startLifetime = 0.5f;
		}

		private static GameObject Pool(GameObject go, int start, int max)
		{
			PooledObject pooled = go.AddComponent<PooledObject>();
			pooled.startPoolSize = start;
			pooled.maxPoolSize = max;
			return go;
		}
	}
}
