// Defence content: a summonable escort of the player's team with an area-defence (havok) module, a
// hostile carrier with a fighter bay, its pooled fighters, and a mine the player can meet.
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	public static partial class Content
	{
		public const string CARRIER = "Carrier";
		public const string MINE = "Mine";
		public const string ESCORT = "Escort";

		private static readonly (string name, int x, int y)[] CarrierLayout =
		{
			("Bridge", 0, 0), ("Engine", 0, -1), ("Reactor", -1, 0),
		};

		/// <summary>
		/// A hostile ship without guns of its own: a fighter bay whose squadrons its AI sends at enemies.
		/// </summary>
		public static Ship Carrier { get; private set; }
		/// <summary>
		/// A gunless ship of the player's team with a havok module: its flak shoots down the missiles
		/// and drones of the player's enemies that come near it.
		/// </summary>
		public static Ship Escort { get; private set; }
		/// <summary>
		/// The carrier's fighter: a drone with a forward gun that fires the team's plasma.
		/// </summary>
		public static Fighter FighterPrefab { get; private set; }
		/// <summary>
		/// A proximity mine laid by the hostile team: it arms when a ship it is hostile to comes near.
		/// </summary>
		public static PersistentObject MinePrefab { get; private set; }

		/// <summary>
		/// Builds the defence content; runs after Combat (it reuses the plasma and the havok prefabs).
		/// </summary>
		private static void Defence()
		{
			FighterPrefab = MakeFighter();
			Pooled.Add(FighterPrefab.gameObject);

			GameObject bay = Host.Build.Prefab("Fighter Bay");
			Modules.Add(DefenceModule(bay, "Fighter Bay"));
			Host.Build.Finish(bay, false);
			GameObject havok = Host.Build.Prefab("Havok");
			Modules.Add(DefenceModule(havok, "Havok"));
			Host.Build.Finish(havok, false);

			Carrier = Ship(Host.Build.Prefab(CARRIER), HOSTILE_TEAM, CarrierLayout);
			Carrier.prefabName = CARRIER;
			Carrier.dropType = DropType.SALVAGE;
			DefenceModule(Carrier, "Fighter Bay", 0, 1);
			FighterSystem fighters = Carrier.gameObject.AddComponent<FighterSystem>();
			fighters.formation = new List<Vector3> { Vector3.zero, new Vector3(-3f, 0f, -3f), new Vector3(3f, 0f, -3f) };
			fighters.fighterSpeed = 40f;
			fighters.fighterTurn = 3f;
			Carrier.gameObject.AddComponent<ShipAI>().fighterWaveDelay = 2f;
			ShipLayer(Carrier.gameObject);
			Host.Build.Finish(Carrier.gameObject, false);
			Persistents.Add(Carrier);

			// The player's escort: a small ship of the player's team whose havok module guards the area.
			Escort = Ship(Host.Build.Prefab(ESCORT), TeamId.PLAYER, new[] { ("Bridge", 0, 0), ("Reactor", 0, 1) });
			Escort.prefabName = ESCORT;
			DefenceModule(Escort, "Havok", 1, 0);
			Escort.gameObject.AddComponent<HavokSystem>();
			ShipLayer(Escort.gameObject);
			Host.Build.Finish(Escort.gameObject, false);
			Persistents.Add(Escort);

			MinePrefab = MakeMine();
			Persistents.Add(MinePrefab);
		}

		/// <summary>
		/// Stats the fighter bay and the havok module read (every team has them; only ships with
		/// those modules use them).
		/// </summary>
		public static List<BaseStat> DefenceStats()
		{
			var stats = new List<BaseStat>();
			foreach ((Stat stat, int value) in new[]
			{
				(Stat.FIGHTERS_SQUADRON_SIZE, 3), (Stat.DRONES_DAMAGE, 400),
				(Stat.HAVOK_FIRE_RATE_100, 600), (Stat.HAVOK_DAMAGE_100, 5000),
			})
			{
				stats.Add(new BaseStat { stat = stat, value = value });
			}
			return stats;
		}

		/// <summary>
		/// Adds a module of the kind to the ship at the hex cell.
		/// </summary>
		private static ShipModule DefenceModule(Ship ship, string kind, int x, int y)
		{
			return PlaceOnGrid(DefenceModule(Host.Build.Child(ship.moduleContainer.gameObject, kind), kind), x, y);
		}

		private static ShipModule DefenceModule(GameObject go, string kind)
		{
			ModulePart(go);
			go.layer = SHIP_LAYER;
			ShipModule module;
			if (kind == "Fighter Bay")
			{
				FighterModule bay = go.AddComponent<FighterModule>();
				bay.fighterPrefab = FighterPrefab.gameObject;
				bay.launchRate = 4f;
				module = bay;
			}
			else
			{
				module = go.AddComponent<HavokModule>();
			}
			return Named(module, kind);
		}

		private static Fighter MakeFighter()
		{
			GameObject go = Pool(Host.Build.Prefab("Fighter"), 3, 30);
			go.layer = DRONE_LAYER;
			go.AddComponent<Rigidbody>().useGravity = false;
			go.AddComponent<SphereCollider>().isTrigger = true;
			go.AddComponent<Owner>();
			Health health = go.AddComponent<Health>();
			health.maxHealth = 10f;
			health.current = 10f;
			Fighter fighter = go.AddComponent<Fighter>();
			fighter.projectilePrefab = Plasma;
			fighter.fireRate = 2f;
			fighter.attackRange = 40f;
			fighter.projectileSpeed = 120f;
			fighter.targetLayers = LayerMask.GetMask("Ship");
			fighter.deathEffect = Pooled.Find(p => p.name == "Small Destruction");
			FighterRoll roll = go.AddComponent<FighterRoll>();
			roll.visual = Host.Build.Child(go, "Visual").transform;
			roll.rollFactor = 0.2f;
			Host.Build.Finish(go, false);
			return fighter;
		}

		private static PersistentObject MakeMine()
		{
			GameObject go = Host.Build.Prefab(MINE);
			go.layer = OBSTACLE_LAYER;
			go.AddComponent<Rigidbody>().useGravity = false;
			go.AddComponent<SphereCollider>().radius = 1.5f;
			go.AddComponent<Owner>().teamId = HOSTILE_TEAM;
			Health health = go.AddComponent<Health>();
			health.maxHealth = 20f;
			health.current = 20f;
			Mine mine = go.AddComponent<Mine>();
			mine.damage = 60f;
			mine.alertRange = 25f;
			mine.blastRadius = 20f;
			mine.fuseTime = 1.5f;
			mine.explosionPrefab = Pooled.Find(p => p.name == "Small Destruction");
			PersistentObject persistent = go.AddComponent<PersistentObject>();
			persistent.prefabName = MINE;
			Host.Build.Finish(go, false);
			return persistent;
		}
	}
}
