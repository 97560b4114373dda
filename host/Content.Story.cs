// The story content: the missions (xNode graphs of mission nodes) and what a new game starts with.
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	public static partial class Content
	{
		/// <summary>
		/// Mission ids (the graphs' asset names).
		/// </summary>
		public const string START_MISSION = "START";
		public const string ARRIVAL_MISSION = "ARRIVAL";
		public const string STATION_WATCH_MISSION = "STATION_WATCH";
		public const string FINALE_MISSION = "FINALE";
		public const string BEACON_ORIGIN_MISSION = "BEACON_ORIGIN";
		/// <summary>
		/// The log entry the start mission writes and the arrival mission updates.
		/// </summary>
		public const string ORDERS_LOG = "FIRST_ORDERS";
		/// <summary>
		/// The global value the start mission counts up.
		/// </summary>
		public const string ORDERS_VALUE = "ORDERS_RECEIVED";
		/// <summary>
		/// The first officer's portrait (a blank placeholder), the resource path of its CrewInfo.
		/// </summary>
		public const string FIRST_OFFICER_PORTRAIT = "Images/Portraits/FirstOfficer";
		/// <summary>
		/// The place the beacon origin mission puts near the hinted landmark and makes the objective.
		/// </summary>
		public const string BEACON_ORIGIN_ID = "BEACON_ORIGIN";

		/// <summary>
		/// Every mission (AssetManager.allMissions).
		/// </summary>
		public static List<MissionGraph> Missions { get; private set; }
		/// <summary>
		/// What a new game starts with: the start, arrival and station-watch missions, research points.
		/// </summary>
		public static PlayerStartState StartState { get; private set; }
		/// <summary>
		/// The landmarks missions may point the player to (MissionManager.objectiveHints).
		/// </summary>
		public static List<ObjectiveHint> ObjectiveHints { get; private set; }

		/// <summary>
		/// The missions, as the editor's graphs hold them: nodes connected next -> previous.
		/// START: clears the screen's mask, the first officer speaks, the orders go to the log, the
		/// station becomes the objective, the player learns the orders; then it ends.
		/// ARRIVAL: on docking the objective is cleared, the log entry updated, an achievement
		/// unlocked and the arrival reported to analytics.
		/// STATION_WATCH: game over when the station is destroyed.
		/// FINALE (activated by the station commander once the ship has arrived): a farewell and an
		/// achievement, then the game ends and the credits roll.
		/// BEACON_ORIGIN (activated by decoding the silent beacon): once the beacon's hint is ready (its
		/// lore known), a planet is put near the far nexus the hint names and made the objective.
		/// </summary>
		public static void Story()
		{
			Resources.Register(FIRST_OFFICER_PORTRAIT, new Sprite(new Texture2D(1, 1)) { name = "First Officer" });
			MissionGraph start = Graph(START_MISSION);
			MaskCanvasColor unmask = Node<MaskCanvasColor>(start, null);
			unmask.color = Color.clear;
			unmask.transitionTime = 1f;
			CrewMessageNode welcome = Node<CrewMessageNode>(start, unmask);
			welcome.minDelay = 1f;
			welcome.message = new CrewMessage("First Officer", "Commander, all systems are green. The station has sent our first orders.", Crew.FIRST_OFFICER)
			{
				localizationSymbol = "START_WELCOME",
			};
			MissionLogEntry orders = Node<MissionLogEntry>(start, welcome);
			orders.logId = ORDERS_LOG;
			orders.title = "First orders";
			orders.details = "[playerName], bring the [shipName] to the station and dock.";
			orders.persistentId = STATION_ID;
			orders.attract = true;
			SetObjective objective = Node<SetObjective>(start, orders);
			objective.persistentId = STATION_ID;
			TellPlayer learn = Node<TellPlayer>(start, objective);
			learn.lore = Lore.FIRST_ORDERS;
			AdjustLoreValue count = Node<AdjustLoreValue>(start, learn);
			count.lore = ORDERS_VALUE;
			count.delta = 1;

			MissionGraph arrival = Graph(ARRIVAL_MISSION);
			AwaitDocking docked = Node<AwaitDocking>(arrival, null);
			ClearObjective reached = Node<ClearObjective>(arrival, docked);
			reached.persistentId = STATION_ID;
			MissionLogEntry done = Node<MissionLogEntry>(arrival, reached);
			done.logId = ORDERS_LOG;
			done.title = "First orders";
			done.details = "The [shipName] docked at the station.";
			AchievementUnlocked achievement = Node<AchievementUnlocked>(arrival, done);
			achievement.achievementId = AchievementId.FIRST_DOCKING;
			LogEvent report = Node<LogEvent>(arrival, achievement);
			report.eventId = "MISSION_STEP";
			report.subEventId = ARRIVAL_MISSION;

			MissionGraph watch = Graph(STATION_WATCH_MISSION);
			KiteStationKilled killed = Node<KiteStationKilled>(watch, null);
			killed.kitePersistentId = STATION_ID;
			killed.playerKilledTitle = "Traitor";
			killed.playerKilledMessage = "You destroyed the station you were sworn to protect.";
			killed.otherKilledTitle = "Station Lost";
			killed.otherKilledMessage = "The station is gone, and with it every hope of going home.";

			MissionGraph finale = Graph(FINALE_MISSION);
			CrewMessageNode farewell = Node<CrewMessageNode>(finale, null);
			farewell.force = true;
			farewell.message = new CrewMessage("First Officer", "It has been an honour, Commander.", Crew.FIRST_OFFICER)
			{
				localizationSymbol = "FINALE_FAREWELL",
			};
			AchievementUnlocked finished = Node<AchievementUnlocked>(finale, farewell);
			finished.achievementId = AchievementId.GAME_COMPLETE;
			AwaitDelay pause = Node<AwaitDelay>(finale, finished);
			pause.delay = 3f;
			// Real time: the finale starts in the commander's conversation, while the docked game is paused.
			pause.useUnscaled = true;
			Node<EndGame>(finale, pause);

			MissionGraph origin = Graph(BEACON_ORIGIN_MISSION);
			InjectHintObjective inject = Node<InjectHintObjective>(origin, null);
			inject.prefab = Planet;
			inject.distance = 200f;
			inject.assignedId = BEACON_ORIGIN_ID;
			Node<SetObjective>(origin, inject).persistentId = BEACON_ORIGIN_ID;
			ObjectiveHints = new List<ObjectiveHint>
			{
				new ObjectiveHint { persistentId = FAR_NEXUS_ID, prerequisite = Lore.SILENT_BEACON, priority = 1f },
			};

			// The developers' technology the cheat key F11 gives (it lifts build and launch checks),
			// hidden from research behind lore nobody is told.
			Technology cheat = Tech("_DEV_CHEAT", "Developer", 0);
			cheat.lorePrereq = Lore.DEVELOPER;
			Technologies.Add(cheat);

			Missions = new List<MissionGraph> { start, arrival, watch, finale, origin };
			StartState = ScriptableObject.CreateInstance<PlayerStartState>();
			StartState.name = "Player Start";
			StartState.technologies = new List<Technology>();
			StartState.lore = new List<Lore>();
			StartState.missions = new List<MissionGraph> { start, arrival, watch };
			StartState.researchPoints = 20;
		}

		private static MissionGraph Graph(string id)
		{
			MissionGraph graph = ScriptableObject.CreateInstance<MissionGraph>();
			graph.name = id;
			return graph;
		}

		/// <summary>
		/// A node added to the graph (which numbers it), its previous port connected to the next port
		/// of the node before it (none for a root).
		/// </summary>
		private static T Node<T>(MissionGraph graph, MissionNode after) where T : MissionNode
		{
			T node = (T)graph.AddNode(typeof(T));
			node.name = typeof(T).Name;
			if (after != null)
			{
				after.GetOutputPort("next").Connect(node.GetInputPort("previous"));
			}
			return node;
		}
	}
}
