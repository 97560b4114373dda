// Weapons content: the player ship's other secondary weapons (beam emitter and axial cannon beside the missile
// launcher, and the drone system a drone bay built in the shipyard joins), their module prefabs for the shipyard, the
// pooled beam, axial shot and drone, and their stats.
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	public static partial class Content
	{
		public const string BEAM = "Beam Emitter", AXIAL = "Axial Cannon", DRONE_BAY = "Drone Bay";

		/// <summary>
		/// Weapon module prefab names and the hex cell each takes on the player ship, around the combat layout
		/// (the axial cannon takes three slots). The drone bay (two slots) is built in the shipyard: the code
		/// reads a ship's drone system only once the ship is live, and the new game's ship data comes from
		/// the prefab.
		/// </summary>
		private static readonly (string name, int x, int y)[] PlayerWeaponLayout =
		{
			(BEAM, -2, 1), (AXIAL, -2, 0),
		};

		/// <summary>
		/// The beam every team fires (Team.beamEffectPrefab).
		/// </summary>
		public static BeamEffect Beam { get; private set; }
		/// <summary>
		/// The axial cannon's charged shot every team fires (Team.axialProjectilePrefab).
		/// </summary>
		public static AxialProjectile AxialShot { get; private set; }
		/// <summary>
		/// The drone the drone bay builds from titanium and launches (PlayerDroneModule.fighterPrefab).
		/// </summary>
		public static Fighter Drone { get; private set; }

		/// <summary>
		/// Builds the weapons content; runs at the end of Build, after the combat content (the missile
		/// launcher stays the first secondary weapon, then beams, axial cannon and drones, as R cycles).
		/// </summary>
		private static void Weapons()
		{
			GameObject beam = Pool(Host.Build.Prefab("Beam"), 2, 20);
			Beam = beam.AddComponent<BeamEffect>();
			Beam.lineRenderer = beam.AddComponent<LineRenderer>();

			GameObject shot = Pool(Host.Build.Prefab("Axial Projectile"), 1, 5);
			shot.layer = MISSILE_LAYER;
			shot.AddComponent<Rigidbody>().useGravity = false;
			SphereCollider trigger = shot.AddComponent<SphereCollider>();
			trigger.isTrigger = true;
			trigger.radius = 2f;
			AxialShot = shot.AddComponent<AxialProjectile>();
			AxialShot.impactEffect = Pooled.Find(p => p.name == "Hull Collision");

			GameObject drone = Pool(Host.Build.Prefab("Drone"), 4, 40);
			drone.layer = DRONE_LAYER;
			drone.AddComponent<Rigidbody>().useGravity = false;
			drone.AddComponent<SphereCollider>().isTrigger = true;
			drone.AddComponent<Owner>();
			Health health = drone.AddComponent<Health>();
			health.maxHealth = 10f;
			Drone = drone.AddComponent<Fighter>();
			Drone.projectilePrefab = Plasma;
			Drone.attackRange = 40f;
			Drone.projectileSpeed = 150f;
			Drone.targetLayers = LayerMask.GetMask("Ship");
			Drone.deathEffect = Pooled.Find(p => p.name == "Small Destruction");

			foreach (GameObject pooled in new[] { beam, shot, drone })
			{
				Host.Build.Finish(pooled, false);
				Pooled.Add(pooled);
			}
			TeamPrefab.beamEffectPrefab = Beam;
			TeamPrefab.axialProjectilePrefab = AxialShot;

			if (PlayerShip.GetComponent<MissileSystem>() == null)
			{
				PlayerShip.gameObject.AddComponent<MissileSystem>();
			}
			foreach (string name in new[] { BEAM, AXIAL, DRONE_BAY })
			{
				GameObject prefab = Host.Build.Prefab(name);
				Modules.Add(WeaponModule(prefab, name));
				Host.Build.Finish(prefab, false);
			}
			foreach ((string name, int x, int y) in PlayerWeaponLayout)
			{
				PlaceOnGrid(WeaponModule(Host.Build.Child(PlayerShip.moduleContainer.gameObject, name), name), x, y);
			}
			PlayerShip.gameObject.AddComponent<BeamSystem>();
			PlayerShip.gameObject.AddComponent<AxialSystem>();
			PlayerDroneSystem drones = PlayerShip.gameObject.AddComponent<PlayerDroneSystem>();
			drones.fighterTurn = 3f;
			drones.targetWeight = 2f;
			Host.Build.Finish(PlayerShip.gameObject, false);
		}

		/// <summary>
		/// Stats every team's beams, axial cannons and drones read (TeamManager.defaultStats): a beam
		/// burns 4 damage per energy at 5 energy a second (20 per second, more for a cooled emitter)
		/// out to 300 units, and takes a second to lock (BeamSystem.RecruitTime divides 100 by the whole stat); the axial cannon charges 1200 energy a second per reactor up to 1500
		/// and its shot does 3 damage per 100 charged (45 at most, under a raider module's health); a drone costs 5 titanium, hits for 4 (as the defence content's fighters), and each bay holds 4.
		/// </summary>
		public static List<BaseStat> WeaponStats()
		{
			var stats = new List<BaseStat>();
			foreach ((Stat stat, int value) in new[]
			{
				(Stat.BEAM_RANGE, 300), (Stat.BEAM_EPS, 5), (Stat.BEAM_DPE_100, 400), (Stat.BEAM_RECRUIT_SPEED, 100),
				(Stat.AXIAL_MAX_CHARGE, 1500), (Stat.AXIAL_CHARGE_RATE, 1200), (Stat.AXIAL_DPE_100, 3),
				(Stat.DRONES_PER_MODULE, 4), (Stat.DRONES_DAMAGE, 400), (Stat.DRONES_SPEED, 40), (Stat.DRONES_HEALTH, 10),
				(Stat.DRONES_FLIGHT_TIME, 30), (Stat.DRONES_BUILD_COST, 5), (Stat.DRONES_PRODUCTION_100, 200),
			})
			{
				stats.Add(new BaseStat { stat = stat, value = value });
			}
			return stats;
		}

		/// <summary>
		/// What the player's team has on top of the defaults for its weapons: room for them on the ship
		/// and the reserve an axial charge draws on.
		/// </summary>
		public static List<BaseStat> PlayerWeaponStats()
		{
			return new List<BaseStat>
			{
				new BaseStat { stat = Stat.MAX_SHIP_SIZE, value = 20 },
				new BaseStat { stat = Stat.ENERGY_RESERVES, value = 1600 },
			};
		}

		/// <summary>
		/// A module of the weapon kinds (beam emitter, axial cannon, drone bay) with its parts and health.
		/// </summary>
		private static ShipModule WeaponModule(GameObject go, string kind)
		{
			ModulePart(go);
			go.layer = SHIP_LAYER;
			ShipModule module;
			switch (kind)
			{
				case BEAM:
					BeamModule emitter = go.AddComponent<BeamModule>();
					emitter.chargeEffect = Host.Build.Child<ParticleSystem>(go, "Charge");
					module = emitter;
					break;
				case AXIAL:
					AxialModule axial = go.AddComponent<AxialModule>();
					axial.referenceCharge = 60f;
					axial.targetingLight = Host.Build.Child<Light>(go, "Targeting Light");
					axial.flare = Host.Build.Child<ProFlare>(go, "Flare");
					axial.lineRenderer = Host.Build.Child<LineRenderer>(go, "Line");
					axial.particles = Host.Build.Child<ParticleSystem>(go, "Particles");
					axial.chargeSound = Host.Build.Child<AudioSource>(go, "Charge Sound");
					axial.fireSound = Host.Build.Child<AudioSource>(go, "Fire Sound");
					module = axial;
					break;
				default:
					module = go.AddComponent<PlayerDroneModule>();
					((PlayerDroneModule)module).fighterPrefab = Drone.gameObject;
					break;
			}
			return Named(module, kind);
		}
	}
}
