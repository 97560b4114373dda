// Station content: what the ship modules cost, the technology tree of the research screen, the stock ship blueprints
// (Resources "Blueprints"), and the station officers with their conversations.
using System.Collections.Generic;
using PixelCrushers.DialogueSystem;
using UnityEngine;

namespace Host
{
	public static partial class Content
	{
		/// <summary>
		/// The research screen's branches (ResearchScreen.branches).
		/// </summary>
		public static List<TechBranch> TechBranches { get; private set; }
		/// <summary>
		/// The stock ship blueprints, registered in Resources under "Blueprints".
		/// </summary>
		public static List<ShipBlueprint> Blueprints { get; private set; }
		/// <summary>
		/// The station officers the command screen hails, with the names the conversation log gives them.
		/// </summary>
		public static readonly Dictionary<ActorId, string> StationOfficers = new Dictionary<ActorId, string>
		{
			{ ActorId.STATION, "Cdre Miranda Price" },
			{ ActorId.RESEARCH, "Lt. Cmd. Victor Pilman" },
			{ ActorId.SHIPYARD, "Lt. John Chiang" },
		};

		/// <summary>
		/// Titanium a module of each kind costs to build (and gives back when recycled); kinds not
		/// listed cost DEFAULT_MODULE_COST.
		/// </summary>
		private static readonly Dictionary<string, int> ModuleCosts = new Dictionary<string, int>
		{
			{ "Bridge", 40 }, { "Engine", 20 }, { "Reactor", 30 }, { "Turret", 25 }, { "Surveyor", 15 }, { "Cargo", 10 },
		};
		private const int DEFAULT_MODULE_COST = 20;

		/// <summary>
		/// The station's content; runs at the end of Build, once the modules, ships, technologies and
		/// the conversation database exist.
		/// </summary>
		private static void StationAssets()
		{
			var costed = new List<ShipModule>(Modules);
			costed.AddRange(PlayerShip.GetComponentsInChildren<ShipModule>(true));
			foreach (ShipModule module in costed)
			{
				if (module.buildCost == null || module.buildCost.Count == 0)
				{
					int titanium;
					module.buildCost = new List<CommodityQuantity>
					{
						new CommodityQuantity { commodity = Commodity.TITANIUM, quantity = ModuleCosts.TryGetValue(module.moduleName, out titanium) ? titanium : DEFAULT_MODULE_COST },
					};
				}
			}

			TechBranches = new List<TechBranch>
			{
				Branch("Engineering", new Color(1f, 0.6f, 0.2f), ("ENGINES_1", null), ("ENGINES_TURBO_1", "ENGINES_1"), ("NEXUS_NAVIGATOR", "ENGINES_TURBO_1")),
				Branch("Science", new Color(0.3f, 0.7f, 1f), ("SENSORS_1", null)),
			};

			Blueprints = new List<ShipBlueprint>
			{
				Blueprint("Scout", "A light surveyor: bridge, reactor, engine and surveyor.",
					("Bridge", 0, 0), ("Reactor", -1, 0), ("Engine", 0, -1), ("Surveyor", 1, -1)),
				Blueprint("Hauler", "Two cargo holds and a turret on the scout's frame.",
					("Bridge", 0, 0), ("Reactor", -1, 0), ("Engine", 0, -1), ("Surveyor", 1, -1), ("Cargo", 1, 0), ("Cargo", 0, 1), ("Turret", -1, 1)),
			};
			foreach (ShipBlueprint blueprint in Blueprints)
			{
				Resources.Register("Blueprints/" + blueprint.name, blueprint);
			}

			OfficerConversations();
		}

		/// <summary>
		/// A research branch of the technologies named (those Build made), each after its prerequisite.
		/// </summary>
		private static TechBranch Branch(string name, Color color, params (string tech, string prerequisite)[] nodes)
		{
			TechBranch branch = ScriptableObject.CreateInstance<TechBranch>();
			branch.name = name;
			branch.color = color;
			branch.techNodes = new List<TechNode>();
			foreach ((string tech, string prerequisite) in nodes)
			{
				Technology technology = Technologies.Find(t => t.name == tech);
				if (technology != null)
				{
					branch.techNodes.Add(new TechNode
					{
						technology = technology, branch = branch, branches = new List<TechBranch> { branch },
						preRequisiteTechId = prerequisite ?? string.Empty,
					});
				}
			}
			return branch;
		}

		private static ShipBlueprint Blueprint(string name, string description, params (string module, int x, int y)[] modules)
		{
			ShipBlueprint blueprint = ScriptableObject.CreateInstance<ShipBlueprint>();
			blueprint.name = name;
			blueprint.bluePrintName = name;
			blueprint.description = description;
			blueprint.shipImage = new Texture2D(256, 256);
			blueprint.moduleData = new List<ModuleData>();
			blueprint.techRequirements = new List<Technology>();
			foreach ((string module, int x, int y) in modules)
			{
				blueprint.moduleData.Add(new ModuleData { prefabName = module, x = x, y = y, health = 100f });
			}
			return blueprint;
		}

		/// <summary>
		/// One conversation per officer (ConversationManager opens "ACTOR_DEFAULT"): the commander
		/// can post the fleet's news to the station board (Lua StationNotice), and once the ship has
		/// arrived she relieves the commander, which starts the finale (the end of the game).
		/// </summary>
		private static void OfficerConversations()
		{
			const int C = COMMS_COMMANDER;
			int price = AddActor(StationOfficers[ActorId.STATION]);
			int pilman = AddActor(StationOfficers[ActorId.RESEARCH]);
			int chiang = AddActor(StationOfficers[ActorId.SHIPYARD]);

			AddConversation("STATION_DEFAULT",
				new DialogueEntry(0, price, string.Empty, links: new[] { 1 }),
				new DialogueEntry(1, price, "Commander [var=playerName], the [var=shipName] is cleared for duty. Chart this sector and report anything unusual.",
					string.Empty, string.Empty, string.Empty, 10, 11, 12),
				new DialogueEntry(10, C, "Any news from the fleet?", string.Empty, string.Empty,
					"StationNotice(\"Fleet command: patrols report the lanes around the home sector quiet.\")", 20),
				new DialogueEntry(11, C, "Understood. [var=shipName] out.", string.Empty, string.Empty, string.Empty, 21),
				new DialogueEntry(12, C, "Request permission to stand down.", string.Empty, "IsMissionComplete(\"" + ARRIVAL_MISSION + "\")",
					"ActivateMission(\"" + FINALE_MISSION + "\")", 22),
				new DialogueEntry(20, price, "Patrols report quiet lanes. I've posted it to the station board.", string.Empty, string.Empty, string.Empty, 11),
				new DialogueEntry(21, price, "Good hunting, Commander."),
				new DialogueEntry(22, price, "Granted. The [var=shipName] has done all we asked of her. Welcome home, Commander."));

			AddConversation("RESEARCH_DEFAULT",
				new DialogueEntry(0, pilman, string.Empty, links: new[] { 1 }),
				new DialogueEntry(1, pilman, "Every discovery you bring back earns research points, and I turn research points into technology.",
					string.Empty, string.Empty, string.Empty, 10, 11),
				new DialogueEntry(10, C, "What can we research?", string.Empty, string.Empty, string.Empty, 20),
				new DialogueEntry(11, C, "Later, Lieutenant Commander.", string.Empty, string.Empty, string.Empty, 21),
				new DialogueEntry(20, pilman, "Open the research console: what you can afford now is marked Available.", string.Empty, string.Empty, string.Empty, 11),
				new DialogueEntry(21, pilman, "The lab is always open."));

			AddConversation("SHIPYARD_DEFAULT",
				new DialogueEntry(0, chiang, string.Empty, links: new[] { 1 }),
				new DialogueEntry(1, chiang, "Pick a module, point at a lit slot beside the hull and I'll bolt it on. Right-click a module to recycle it for its titanium.",
					string.Empty, string.Empty, string.Empty, 10),
				new DialogueEntry(10, C, "Thanks, Lieutenant.", string.Empty, string.Empty, string.Empty, 20),
				new DialogueEntry(20, chiang, "Fly safe."));
		}
	}
}
