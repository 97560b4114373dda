// Flight content: the player ship's hopper with its hop transition, the nexus gateway with its transition, a nexus
// in the free sector that leads back home, and the map icons of the persistents.
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	public static partial class Content
	{
		public const string HOME_NEXUS_ID = "HOME_NEXUS";
		public const string FAR_NEXUS_ID = "FAR_NEXUS";
		/// <summary>
		/// The layer of the map icons: the map camera's view, touching nothing in space.
		/// </summary>
		public const int MAP_LAYER = 13;

		public static HopTransition HopTransition { get; private set; }
		public static GatewayTransition GatewayTransition { get; private set; }
		public static PlayerShipIcon PlayerShipIcon { get; private set; }
		/// <summary>
		/// Places the nexus back home (FAR_NEXUS_ID) in the free sector when the universe is made.
		/// </summary>
		public static MinMaxDistPlacement FarNexusPlacement { get; private set; }

		/// <summary>
		/// Builds the flight content; runs at the end of Build.
		/// </summary>
		private static void Flight()
		{
			LayerMask.SetLayerName(MAP_LAYER, "Map");
			for (int layer = 0; layer < 32; layer++)
			{
				Physics.IgnoreLayerCollision(MAP_LAYER, layer);
			}

			// Ghost mode (no focus, no interaction) is this technology on the player's team.
			Technologies.Add(Tech("_GHOST", "Ghost", 0));
			Hopper();
			Gateway();
			MapIcons();
		}

		/// <summary>
		/// The hopper module (on the player ship, behind the engine), the hop transition with its
		/// effects and shock wave, and the NPC hop effect.
		/// </summary>
		private static void Hopper()
		{
			GameObject prefab = Host.Build.Prefab("Hopper");
			Modules.Add(HopperModule(prefab));
			Host.Build.Finish(prefab, false);

			GameObject flash = Host.Build.Prefab("Hopper Flash");
			flash.AddComponent<PooledObject>().maxPoolSize = 4;
			flash.AddComponent<ParticleAutodestruct>().minLife = 0.5f;
			Host.Build.Child<ParticleSystem>(flash, "Particles");
			Host.Build.Finish(flash, false);
			Pooled.Add(flash);

			GameObject shock = Host.Build.Prefab("Warp Shock");
			WarpShock warpShock = shock.AddComponent<WarpShock>();
			Host.Build.Finish(shock, false);

			GameObject transition = Host.Build.Prefab("Hop Transition");
			HopTransition = transition.AddComponent<HopTransition>();
			HopTransition.hopperFlash = flash;
			HopTransition.warpShockPrefab = warpShock;
			Host.Build.Finish(transition, false);

			GameObject npcHop = Host.Build.Prefab("NPC Hop");
			NPCHopEffect npcHopEffect = npcHop.AddComponent<NPCHopEffect>();
			Host.Build.Finish(npcHop, false);

			ShipModule module = HopperModule(Host.Build.Child(PlayerShip.moduleContainer.gameObject, "Hopper"));
			module.coordinates = new HexCoordinates(0, -2);
			module.transform.localPosition = new Vector3(0f, 0f, -2f * HEX_HEIGHT);
			PlayerShip.gameObject.AddComponent<HopperSystem>().npcHopPrefab = npcHopEffect;
			PlayerShip.gameObject.AddComponent<EngineSystem>().hopTransitionPrefab = HopTransition;
			Host.Build.Finish(PlayerShip.gameObject, false);
		}

		private static ShipModule HopperModule(GameObject go)
		{
			ModulePart(go);
			return Named(go.AddComponent<HopperModule>(), "Hopper");
		}

		/// <summary>
		/// Hop stats every team starts with (TeamManager.defaultStats): range, speed, charge rate and
		/// the shock wave of a long hop.
		/// </summary>
		public static List<BaseStat> HopperStats()
		{
			var stats = new List<BaseStat>();
			foreach ((Stat stat, int value) in new[]
			{
				(Stat.HOP_MAX_DISTANCE, 600), (Stat.HOP_SPEED, 1200), (Stat.HOP_CHARGE_RATE_100, 500),
				(Stat.HOP_SHOCK_DPD_100, 20), (Stat.HOP_SHOCK_RANGE, 40),
			})
			{
				stats.Add(new BaseStat { stat = stat, value = value });
			}
			return stats;
		}

		/// <summary>
		/// The gateway transition (with its arrival flash) on every nexus; the home nexus leads to
		/// the nexus that the universe generator places in the free sector, and that one leads back.
		/// </summary>
		private static void Gateway()
		{
			GameObject flash = Host.Build.Prefab("Warp Flash");
			flash.AddComponent<ParticleAutodestruct>().minLife = 1f;
			Host.Build.Child<ParticleSystem>(flash, "Particles");
			Host.Build.Finish(flash, false);

			GameObject transition = Host.Build.Prefab("Gateway Transition");
			GatewayTransition = transition.AddComponent<GatewayTransition>();
			GatewayTransition.warpFlashPrefab = flash;
			Host.Build.Finish(transition, false);

			WarpNexus.GetComponent<NexusNavigator>().transitionPrefab = GatewayTransition;
			WarpNexus home = Sectors[0].GetComponentInChildren<WarpNexus>(true);
			home.persistentId = HOME_NEXUS_ID;
			home.destinationId = FAR_NEXUS_ID;
			home.GetComponent<NexusNavigator>().transitionPrefab = GatewayTransition;

			// Saved as a "Warp Nexus" with its own id and destination (MinMaxDistPlacement keeps both).
			WarpNexus far = Host.Build.Prefab("Far Nexus").AddComponent<WarpNexus>();
			far.prefabName = WarpNexus.prefabName;
			far.persistentId = FAR_NEXUS_ID;
			far.destinationId = HOME_NEXUS_ID;
			far.proceduralPOI = 1f;
			Host.Build.Finish(far.gameObject, false);

			FarNexusPlacement = ScriptableObject.CreateInstance<MinMaxDistPlacement>();
			FarNexusPlacement.name = "Far Nexus Placement";
			FarNexusPlacement.persistent = far;
			FarNexusPlacement.minPlacements = 1;
			FarNexusPlacement.maxPlacements = 1;
			FarNexusPlacement.minDistance = 300f;
			FarNexusPlacement.maxDistance = 3000f;
			FarNexusPlacement.maxAttempts = 20;
			FarNexusPlacement.constraints = new List<ProceduralConstraint> { ScriptableObject.CreateInstance<NoNexusConstraint>() };
		}

		/// <summary>
		/// The universe's procedural placements (AssetManager.allProceduralPlacements) that flight
		/// needs: the nexus back home.
		/// </summary>
		public static void FlightAssets(AssetManager assets)
		{
			assets.allProceduralPlacements.Add(FarNexusPlacement);
		}

		/// <summary>
		/// Map icons: each has a visual with a collider on the map layer (what the mouse points at
		/// through the map camera); the star, planet, station and nexus prefabs get theirs.
		/// </summary>
		private static void MapIcons()
		{
			StarIcon star = Icon<StarIcon>("Star Icon");
			star.scale = 200f;
			Star.mapIconPrefab = star;

			PlanetIcon planet = Icon<PlanetIcon>("Planet Icon");
			planet.normalScaling = 0.5f;
			planet.unexporedScaling = 1f;
			Planet.mapIconPrefab = planet;

			NexusIcon nexus = Icon<NexusIcon>("Nexus Icon");
			nexus.scale = 100f;
			nexus.lineRenderer = Host.Build.Child<LineRenderer>(nexus.gameObject, "Line");
			WarpNexus.mapIconPrefab = nexus;

			Station.mapIconPrefab = Icon<ShipIcon>("Ship Icon");
			PlayerShipIcon = Icon<PlayerShipIcon>("Player Ship Icon");
			PlayerShipIcon.hopperLine = Host.Build.Child<LineRenderer>(PlayerShipIcon.gameObject, "Hopper Line");

			foreach (MapIcon icon in new MapIcon[] { star, planet, nexus, Station.mapIconPrefab, PlayerShipIcon })
			{
				Host.Build.Finish(icon.gameObject, false);
			}
		}

		private static T Icon<T>(string name) where T : MapIcon
		{
			GameObject go = Host.Build.Prefab(name);
			go.layer = MAP_LAYER;
			T icon = go.AddComponent<T>();
			icon.mapScaling = 0.05f;
			icon.visual = Host.Build.Child<Renderer>(go, "Visual");
			icon.visual.gameObject.layer = MAP_LAYER;
			icon.visual.gameObject.AddComponent<SphereCollider>().radius = 0.5f;
			return icon;
		}
	}
}
