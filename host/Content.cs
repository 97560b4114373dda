// The content a new game needs, in its plainest working form: prefabs and assets the editor would hold.
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The game's content, built as prefab assets and ScriptableObjects: the ship modules, the player
	/// ship, the persistent objects of a sector (star, planet, station, warp nexus), the authored home
	/// sector (procedural neighbours come from it), the teams and the technologies. Art is blank.
	/// Build again after EngineLoop.Reset (assets are destroyed with everything else).
	/// </summary>
	public static partial class Content
	{
		public const string UNIVERSE = "main";
		public const string STATION_ID = "KITE_STATION";
		/// <summary>
		/// The player's home faction (TeamId 300), which runs the station; research goes to it too.
		/// </summary>
		public const TeamId HOME_TEAM = (TeamId)300;
		public const float HEX_WIDTH = 0.866f;
		public const float HEX_HEIGHT = 1f;

		public static List<ShipModule> Modules { get; private set; }
		public static Ship PlayerShip { get; private set; }
		public static Star Star { get; private set; }
		public static Planet Planet { get; private set; }
		public static Ship Station { get; private set; }
		public static WarpNexus WarpNexus { get; private set; }
		public static List<PersistentObject> Persistents { get; private set; }
		public static List<GameSector> Sectors { get; private set; }
		public static List<Technology> Technologies { get; private set; }
		public static List<Technology> StartingTechnologies { get; private set; }
		public static Team TeamPrefab { get; private set; }
		/// <summary>
		/// The turret shot every team fires.
		/// </summary>
		public static Projectile Plasma { get; private set; }
		/// <summary>
		/// Prefabs the PrefabFactory pools (PoolingManager.GetInstance finds them by name).
		/// </summary>
		public static List<GameObject> Pooled { get; private set; }
		public static AudioSource AudioSourcePrefab { get; private set; }

		/// <summary>
		/// Module prefab names and the hex cell each takes on the player ship (bridge at the origin).
		/// </summary>
		private static readonly (string name, int x, int y)[] PlayerLayout =
		{
			("Bridge", 0, 0), ("Turret", 0, 1), ("Engine", 0, -1), ("Reactor", -1, 0), ("Cargo", 1, 0), ("Surveyor", 1, -1),
		};

		public static void Build()
		{
			StartConversations();
			AudioSourcePrefab = Host.Build.Prefab("Audio Source").AddComponent<AudioSource>();
			Technologies = new List<Technology>
			{
				Tech("ENGINES_1", "Ion Engines", 0, (Stat.ENGINE_THRUST, 20)),
				Tech("SENSORS_1", "Long Range Sensors", 0, (Stat.DETECTION_RANGE, 300)),
				Tech("ENGINES_TURBO_1", "Turbo Boost", 40, (Stat.TURBO_BOOST, 50)),
				Tech("NEXUS_NAVIGATOR", "Nexus Navigator", 80),
			};
			StartingTechnologies = Technologies.GetRange(0, 2);

			Modules = new List<ShipModule>();
			foreach (string name in new[] { "Bridge", "Engine", "Reactor", "Turret", "Surveyor", "Cargo" })
			{
				GameObject prefab = Host.Build.Prefab(name);
				Modules.Add(Module(prefab, name));
				Host.Build.Finish(prefab, false);
			}

			PlayerShip = Ship(Host.Build.Prefab("Player Ship"), TeamId.PLAYER, PlayerLayout);
			Star = MakeStar(Host.Build.Prefab("Star"));
			Planet = MakePlanet(Host.Build.Prefab("Planet"));
			Station = MakeStation(Host.Build.Prefab("Station"));
			WarpNexus = MakeNexus(Host.Build.Prefab("Warp Nexus"));
			Persistents = new List<PersistentObject> { PlayerShip, Star, Planet, Station, WarpNexus };
			foreach (PersistentObject prefab in Persistents)
			{
				Host.Build.Finish(prefab.gameObject, false);
			}

			Sectors = new List<GameSector> { HomeSector() };

			GameObject plasma = Host.Build.Prefab("Plasma");
			plasma.AddComponent<Rigidbody>().useGravity = false;
			plasma.AddComponent<SphereCollider>().radius = 0.3f;
			plasma.AddComponent<Owner>();
			PooledObject pooled = plasma.AddComponent<PooledObject>();
			pooled.startPoolSize = 5;
			pooled.maxPoolSize = 40;
			Plasma = plasma.AddComponent<Projectile>();
			Host.Build.Finish(plasma, false);
			Pooled = new List<GameObject> { plasma };

			TeamPrefab = Host.Build.Prefab("Team").AddComponent<Team>();
			TeamPrefab.turretProjectiles = new List<Projectile> { Plasma };
			Host.Build.Finish(TeamPrefab.gameObject, false);
			BuildExploration();
			Combat();
			Defence();
			Story();
			Flight();
			Aliens();
			Weapons();
			StationAssets();
			SoundAssets();
		}

		/// <summary>
		/// The teams under the TeamManager: the player, the home faction that runs the station, and the
		/// neutral team; TeamManager makes the others from its default team prefab when asked.
		/// </summary>
		public static void Teams(GameObject teamManager)
		{
			PlayerTeam player = Host.Build.Child<PlayerTeam>(teamManager, "PLAYER");
			player.teamId = TeamId.PLAYER;
			player.startingTechs = new List<Technology>(StartingTechnologies);
			player.displayNameOverride = "Player";
			player.turretProjectiles = new List<Projectile> { Plasma };
			Team home = Host.Build.Child<Team>(teamManager, "Home Faction");
			home.teamId = HOME_TEAM;
			home.startingTechs = new List<Technology>(StartingTechnologies);
			home.turretProjectiles = new List<Projectile> { Plasma };
			Team neutral = Host.Build.Child<Team>(teamManager, "NEUTRAL");
			neutral.teamId = TeamId.NEUTRAL;
		}

		/// <summary>
		/// Stats every team starts from (TeamManager.defaultStats): what a ship's systems read besides
		/// its modules.
		/// </summary>
		public static List<BaseStat> DefaultStats()
		{
			var stats = new List<BaseStat>();
			foreach ((Stat stat, int value) in new[]
			{
				(Stat.ENGINE_THRUST, 40), (Stat.INERTIA_DAMPING, 20), (Stat.ENERGY_REACTOR_RESERVES, 100),
				(Stat.ENERGY_REACTOR_PROD_100, 500), (Stat.DETECTION_RANGE, 1200), (Stat.PLASMA_DAMAGE, 10),
				(Stat.PLASMA_RANGE, 300), (Stat.PLASMA_SPEED, 300), (Stat.PLASMA_ENERGY_100, 100),
				(Stat.PLASMA_FIRE_RATE_100, 100), (Stat.DROP_PICKUP_RANGE, 60), (Stat.TRACTOR_MAX_BEAMS, 1),
				(Stat.TRACTOR_SPEED_100, 100), (Stat.REPAIR_RATE_100, 50), (Stat.MAX_SHIP_SIZE, 12),
				(Stat.SURVEY_SPEED, 100), (Stat.MAX_CREW, 4),
			})
			{
				stats.Add(new BaseStat { stat = stat, value = value });
			}
			return stats;
		}

		/// <summary>
		/// The home sector, authored: a star, two planets, the station and a warp nexus. Its
		/// neighbours are free (procedural) sectors.
		/// </summary>
		private static GameSector HomeSector()
		{
			GameObject go = Host.Build.Prefab("Home Sector");
			GameSector sector = go.AddComponent<GameSector>();
			sector.universe = UNIVERSE;
			sector.coord = new SectorCoordinates(0, 0);
			sector.region = "Core";
			sector.allowProcedural = false;
			sector.proceduralNeighborProbability = 1f;
			sector.maxNeighborDistance = 1;

			Place(MakeStar(Host.Build.Child(go, "Sol")), Star, new Vector3(600f, 0f, 700f));
			Place(MakePlanet(Host.Build.Child(go, "Terra")), Planet, new Vector3(250f, 0f, 350f));
			Place(MakePlanet(Host.Build.Child(go, "Rubra")), Planet, new Vector3(900f, 0f, 200f));
			Ship station = MakeStation(Host.Build.Child(go, "Station"));
			Place(station, Station, new Vector3(0f, 0f, 120f));
			station.persistentId = STATION_ID;
			station.isLandmark = true;
			Place(MakeNexus(Host.Build.Child(go, "Warp Nexus")), WarpNexus, new Vector3(-900f, 0f, -600f));
			Host.Build.Finish(go, false);
			return sector;
		}

		private static void Place(PersistentObject persistent, PersistentObject prefab, Vector3 position)
		{
			persistent.prefabName = prefab.name;
			persistent.transform.localPosition = position;
		}

		private static Ship Ship(GameObject go, TeamId team, (string name, int x, int y)[] layout)
		{
			go.AddComponent<Rigidbody>().useGravity = false;
			go.AddComponent<Owner>().teamId = team;
			Ship ship = go.AddComponent<Ship>();
			ship.prefabName = go.name;
			ship.proceduralPOI = 0f;
			ship.moduleContainer = Host.Build.Child(go, "Modules").transform;
			foreach ((string name, int x, int y) in layout)
			{
				PlaceOnGrid(Module(Host.Build.Child(ship.moduleContainer.gameObject, name), name), x, y);
			}
			return ship;
		}

		/// <summary>
		/// What every module's part has: its health and collider.
		/// </summary>
		private static void ModulePart(GameObject go)
		{
			Health health = go.AddComponent<Health>();
			health.maxHealth = 100f;
			health.current = 100f;
			go.AddComponent<SphereCollider>().radius = 0.5f;
		}

		/// <summary>
		/// Names the module after its kind (the prefab the shipyard builds it from).
		/// </summary>
		private static ShipModule Named(ShipModule module, string kind)
		{
			module.moduleName = kind;
			module.prefabId = kind;
			module.mass = 1f;
			return module;
		}

		/// <summary>
		/// Puts a ship's module on its hex cell.
		/// </summary>
		private static ShipModule PlaceOnGrid(ShipModule module, int x, int y)
		{
			module.coordinates = new HexCoordinates(x, y);
			module.transform.localPosition = new Vector3(x * HEX_WIDTH, 0f, y * HEX_HEIGHT + (x % 2 != 0 ? HEX_HEIGHT / 2f : 0f));
			return module;
		}

		/// <summary>
		/// A module of the kind named (the prefab's name): its part, health and collider, and the stats
		/// it gives its ship.
		/// </summary>
		private static ShipModule Module(GameObject go, string kind)
		{
			ModulePart(go);
			ShipModule module;
			switch (kind)
			{
				case "Bridge":
					module = Stats(go.AddComponent<CommandModule>(), (Stat.MAX_CREW, 6), (Stat.ENERGY_RESERVES, 20));
					break;
				case "Engine":
					module = go.AddComponent<EngineModule>();
					break;
				case "Reactor":
					module = Stats(go.AddComponent<ReactorModule>(), (Stat.ENERGY_RESERVES, 100), (Stat.ENERGY_PRODUCTION_100, 400));
					break;
				case "Turret":
					TurretModule turret = go.AddComponent<TurretModule>();
					turret.gunTransform = Host.Build.Child(go, "Gun").transform;
					module = turret;
					break;
				case "Surveyor":
					module = go.AddComponent<SurveyModule>();
					break;
				default:
					module = Stats(go.AddComponent<CargoModule>(), (Stat.DROP_PICKUP_RANGE, 40));
					break;
			}
			return Named(module, kind);
		}

		private static StatModule Stats(StatModule module, params (Stat stat, int value)[] values)
		{
			module.statValues = new List<ModuleStat>();
			foreach ((Stat stat, int value) in values)
			{
				module.statValues.Add(new ModuleStat { stat = stat, value = value });
			}
			return module;
		}

		private static Star MakeStar(GameObject go)
		{
			Star star = go.AddComponent<Star>();
			star.prefabName = "Star";
			star.displayName = go.name;
			star.planetLight = Host.Build.Child<Light>(go, "Light");
			ProceduralStar procedural = go.AddComponent<ProceduralStar>();
			procedural.orbitProbability = 0.7f;
			procedural.orbitSpacing = 160f;
			procedural.minLightElevation = 100f;
			procedural.maxLightElevation = 300f;
			return star;
		}

		private static Planet MakePlanet(GameObject go)
		{
			NonProceduralPlanet planet = go.AddComponent<NonProceduralPlanet>();
			planet.prefabName = "Planet";
			planet.proceduralPOI = 1f;
			planet.visual = Host.Build.Child(go, "Visual").transform;
			planet.visual.localScale = new Vector3(60f, 60f, 60f);
			planet.axis = Vector3.up;
			planet.rotationPeriod = 120f;
			planet.environments = new List<PlanetEnvironment>();
			go.AddComponent<PlanetInteractable>().displayName = go.name;
			go.AddComponent<ProceduralPlanet>();
			return planet;
		}

		/// <summary>
		/// The home faction's station: a ship with a bridge and a reactor that the player docks at.
		/// </summary>
		private static Ship MakeStation(GameObject go)
		{
			Ship station = Ship(go, HOME_TEAM, new[] { ("Bridge", 0, 0), ("Reactor", 0, 1) });
			station.prefabName = "Station";
			station.proceduralPOI = 1f;
			go.AddComponent<DockingStation>().stationName = "Station";
			return station;
		}

		private static WarpNexus MakeNexus(GameObject go)
		{
			WarpNexus nexus = go.AddComponent<WarpNexus>();
			nexus.prefabName = "Warp Nexus";
			nexus.proceduralPOI = 1f;
			go.AddComponent<NexusNavigator>().radius = 40f;
			return nexus;
		}

		private static Technology Tech(string id, string name, int researchPoints, params (Stat stat, int modifier)[] modifiers)
		{
			Technology tech = ScriptableObject.CreateInstance<Technology>();
			tech.name = id;
			tech.techName = name;
			tech.description = string.Empty;
			tech.researchPoints = researchPoints;
			tech.statModifiers = new List<ConstantStatModifier>();
			foreach ((Stat stat, int modifier) in modifiers)
			{
				tech.statModifiers.Add(new ConstantStatModifier { stat = stat, modifier = modifier });
			}
			return tech;
		}
	}
}
