// Exploration content: planet anomalies and their survey conversations, discoveries, the scan shell, the
// survey lander, and the home sector's anomaly moon and celestial anomaly.
using System.Collections.Generic;
using PixelCrushers.DialogueSystem;
using UnityEngine;

namespace Host
{
	public static partial class Content
	{
		public const string RUINS = "Ancient Ruins";
		public const string CAVES = "Crystal Caves";
		public const string STORM = "Magnetic Storm";
		public const string BEACON = "Silent Beacon";
		/// <summary>
		/// Dialogue System actors of the anomaly conversations: the survey team speaks, the player orders.
		/// </summary>
		public const int SURVEY_TEAM = 1;
		public const int COMMANDER = 2;

		public static List<PlanetAnomaly> Anomalies { get; private set; }
		public static List<Discovery> Discoveries { get; private set; }
		/// <summary>
		/// The anomaly conversations (AnomalyManager.database), one per anomaly name.
		/// </summary>
		public static DialogueDatabase AnomalyDatabase { get; private set; }
		public static SurveyLander Lander { get; private set; }
		public static ScanEffect ScanShell { get; private set; }
		/// <summary>
		/// The dust cloud round a derelict beacon: a celestial anomaly, and a discovery for ships that
		/// pass it slowly.
		/// </summary>
		public static Nebula BeaconCloud { get; private set; }

		/// <summary>
		/// Builds the exploration assets and puts them on the planets and the home sector that Build
		/// made: every planet scans with the shell; the generator may put procedural anomalies on
		/// terrestrial planets; the home sector gets the moon Vesta (ruins) beside the start, a
		/// magnetic storm on Terra and the beacon cloud ahead of the start.
		/// </summary>
		private static void BuildExploration()
		{
			Discovery ruinsSignal = MakeDiscovery("Ruins Signal", 20, Lore.NONE, "Regular structures under the surface.");
			Discovery stormReadings = MakeDiscovery("Storm Readings", 15, Lore.NONE, "A magnetic storm circles the whole planet.");
			Discovery dustLanes = MakeDiscovery("Dust Lanes", 2, Lore.NONE, "The cloud is laid out in lanes, as if swept.");
			Discovery beaconOrigin = MakeDiscovery("Beacon Origin", 40, Lore.SILENT_BEACON, "The beacon's signal names where it was made.");
			Discoveries = new List<Discovery> { ruinsSignal, stormReadings, dustLanes, beaconOrigin };

			PlanetAnomaly ruins = MakeAnomaly(RUINS, ruinsSignal, true, false, PlanetEnvironment.TERRESTRIAL);
			ruins.image = new Sprite(new Texture2D(1, 1)) { name = "Ruins" };
			PlanetAnomaly caves = MakeAnomaly(CAVES, null, true, true, PlanetEnvironment.TERRESTRIAL);
			PlanetAnomaly storm = MakeAnomaly(STORM, stormReadings, false, false, PlanetEnvironment.TERRESTRIAL);
			PlanetAnomaly beacon = MakeAnomaly(BEACON, null, true, false, PlanetEnvironment.SPACE);
			Anomalies = new List<PlanetAnomaly> { ruins, caves, storm, beacon };

			AnomalyDatabase = ScriptableObject.CreateInstance<DialogueDatabase>();
			AnomalyDatabase.name = "Anomalies";
			AnomalyDatabase.actors.Add(new CharacterInfo(SURVEY_TEAM, "Survey Team"));
			AnomalyDatabase.actors.Add(new CharacterInfo(COMMANDER, "Commander", true));
			AnomalyDatabase.conversations.Add(Survey(1, RUINS,
				"The lander sets down beside a field of broken columns, older than any record.",
				"Search the ruins.", "The team brings back fuel cells and a star chart.", "Give(\"FUEL\", 10); TellPlayer(\"ANCIENT_RUINS\"); AdjustMorale(10)",
				"Leave them for now.", "The lander lifts off and leaves the ruins as they were."));
			AnomalyDatabase.conversations.Add(Survey(2, CAVES,
				"Crystal caves open under the lander, ringing at every step.",
				"Cut samples.", "The team cuts out a hold's worth of titanium-laced crystal.", "Give(\"TITANIUM\", 20)",
				"Don't risk it.", "The team marks the caves and returns."));
			AnomalyDatabase.conversations.Add(Survey(3, BEACON,
				"A derelict beacon drifts in the dust, still pulsing on an old frequency.",
				"Decode the signal.", "The signal repeats a maker's mark and a set of coordinates.", "Discover(\"Beacon Origin\"); ActivateMission(\"" + BEACON_ORIGIN_MISSION + "\")",
				"Mark it and move on.", "The beacon is logged for a later visit."));

			ScanShell = MakeScanShell();
			Lander = MakeLander();

			// The scan shell on every planet (the prefab the sectors load from, and the authored ones);
			// terrestrial planets take procedural anomalies.
			// A planet is no point of interest by itself (its anomaly is): with one, every sector would
			// be full and the generator would place no procedural anomaly. Loaded planets show their
			// saved object name (an empty displayName falls back to it).
			Planet.environments.Add(PlanetEnvironment.TERRESTRIAL);
			Planet.proceduralPOI = 0f;
			Planet.PlanetInteractable.displayName = string.Empty;
			Planet.PlanetInteractable.scanEffectPrefab = ScanShell;
			GameObject home = Sectors[0].gameObject;
			foreach (PlanetInteractable planet in home.GetComponentsInChildren<PlanetInteractable>(true))
			{
				planet.scanEffectPrefab = ScanShell;
				if (planet.name == "Terra")
				{
					planet.anomaly = storm;
				}
			}

			GameObject moon = Host.Build.Child(home, "Vesta");
			Planet vesta = MakePlanet(moon);
			Place(vesta, Planet, new Vector3(-40f, 0f, 10f));
			vesta.visual.localScale = new Vector3(40f, 40f, 40f);
			vesta.PlanetInteractable.scanEffectPrefab = ScanShell;
			vesta.PlanetInteractable.anomaly = ruins;
			Host.Build.Finish(moon, false);

			BeaconCloud = MakeBeaconCloud(Host.Build.Prefab("Beacon Cloud"), beacon, dustLanes);
			Host.Build.Finish(BeaconCloud.gameObject, false);
			Persistents.Add(BeaconCloud);
			GameObject cloud = Host.Build.Child(home, "Beacon Cloud");
			Place(MakeBeaconCloud(cloud, beacon, dustLanes), BeaconCloud, new Vector3(0f, 0f, 30f));
			Host.Build.Finish(cloud, false);
		}

		/// <summary>
		/// The content lists that AssetManager's inspector holds, and the anomaly conversations for the
		/// anomaly localization source.
		/// </summary>
		public static void ExplorationAssets(AssetManager assets, LocalizationManager localization)
		{
			assets.allAnomalies = new List<PlanetAnomaly>(Anomalies);
			assets.allDiscoveries = new List<Discovery>(Discoveries);
			localization.anomalyLocalization.database = AnomalyDatabase;
		}

		private static Discovery MakeDiscovery(string name, int researchPoints, Lore lore, string description)
		{
			Discovery discovery = ScriptableObject.CreateInstance<Discovery>();
			discovery.name = name;
			discovery.discoveryName = name;
			discovery.researchPoints = researchPoints;
			discovery.lore = lore;
			discovery.description = description;
			return discovery;
		}

		private static PlanetAnomaly MakeAnomaly(string name, Discovery scanDiscovery, bool surfaceEncounter, bool procedural, PlanetEnvironment environment)
		{
			PlanetAnomaly anomaly = ScriptableObject.CreateInstance<PlanetAnomaly>();
			anomaly.name = name;
			anomaly.scanDiscovery = scanDiscovery;
			anomaly.surfaceEncounter = surfaceEncounter;
			anomaly.procedural = procedural;
			anomaly.environment = environment;
			anomaly.secretLocation = Lore.NONE;
			anomaly.constraints = new List<ProceduralConstraint>();
			return anomaly;
		}

		/// <summary>
		/// A survey conversation: the team's report, then two orders. The first completes the survey
		/// with its script; the second leaves it incomplete (Lua variable "incomplete", reset at the start).
		/// </summary>
		private static Conversation Survey(int id, string title, string report, string go, string found, string reward, string leave, string left)
		{
			return new Conversation(id, title)
				.Add(new DialogueEntry(0, SURVEY_TEAM, string.Empty, string.Empty, string.Empty, "Variable[\"incomplete\"] = false", 1))
				.Add(new DialogueEntry(1, SURVEY_TEAM, report, string.Empty, string.Empty, string.Empty, 2, 3))
				.Add(new DialogueEntry(2, COMMANDER, go, string.Empty, string.Empty, string.Empty, 4))
				.Add(new DialogueEntry(3, COMMANDER, leave, string.Empty, string.Empty, "Variable[\"incomplete\"] = true", 5))
				.Add(new DialogueEntry(4, SURVEY_TEAM, found, string.Empty, string.Empty, reward))
				.Add(new DialogueEntry(5, SURVEY_TEAM, left));
		}

		/// <summary>
		/// The shell drawn round a planet while it is scanned: a renderer and its particles.
		/// </summary>
		private static ScanEffect MakeScanShell()
		{
			GameObject prefab = Host.Build.Prefab("Scan Effect");
			Host.Build.Child<Renderer>(prefab, "Shell");
			Host.Build.Child<ParticleSystem>(prefab, "Sparks");
			ScanEffect effect = prefab.AddComponent<ScanEffect>();
			Host.Build.Finish(prefab, false);
			return effect;
		}

		private static SurveyLander MakeLander()
		{
			GameObject prefab = Host.Build.Prefab("Survey Lander");
			Host.Build.Child<Renderer>(prefab, "Hull");
			SurveyLander lander = prefab.AddComponent<SurveyLander>();
			Host.Build.Finish(prefab, false);
			return lander;
		}

		private static Nebula MakeBeaconCloud(GameObject go, PlanetAnomaly anomaly, Discovery discovery)
		{
			Nebula nebula = go.AddComponent<Nebula>();
			nebula.prefabName = "Beacon Cloud";
			nebula.proceduralPOI = 1f;
			nebula.maxRange = 60f;
			CelestialInteractable celestial = go.AddComponent<CelestialInteractable>();
			celestial.anomaly = anomaly;
			celestial.displayName = "Beacon Cloud";
			celestial.radius = 25f;
			ProximityDiscovery proximity = go.AddComponent<ProximityDiscovery>();
			proximity.discovery = discovery;
			proximity.distance = 20f;
			return nebula;
		}
	}
}
