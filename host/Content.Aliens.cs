// Alien content: the conversation database, the Ulooquo traders (their ship, encounter, trade goods, the lore
// they sell and their captain's conversation), and the home sector's encounter budget that brings them in.
using System.Collections.Generic;
using PixelCrushers.DialogueSystem;
using UnityEngine;

namespace Host
{
	public static partial class Content
	{
		/// <summary>
		/// The alien team the content has: traders, neutral to the player at the start.
		/// </summary>
		public const TeamId ALIEN_TEAM = TeamId.ULOOQUO;
		public const ActorId ALIEN_ACTOR = ActorId.ULOOQUO;
		public const string ALIEN_SHIP = "Ulooquo Trader";
		public const string ALIEN_ENCOUNTER = "Ulooquo Traders";
		public const string ALIEN_CONVERSATION = "ULOOQUO_DEFAULT";
		/// <summary>
		/// The Dialogue System actor of the player in Conversations: its entries are the responses.
		/// </summary>
		public const int COMMS_COMMANDER = 1;
		public const int COMMS_ULOOQUO = 2;

		/// <summary>
		/// The conversations with actors (ConversationManager.conversationDatabase), new with each Build.
		/// Content adds its actors (AddActor) and conversations (AddConversation) to it.
		/// </summary>
		public static DialogueDatabase Conversations { get; private set; }
		/// <summary>
		/// Every encounter (EncounterManager.encounters).
		/// </summary>
		public static List<Encounter> Encounters { get; private set; }
		public static Ship AlienShip { get; private set; }

		/// <summary>
		/// Starts the conversation database with the player's actor; runs first in Build.
		/// </summary>
		private static void StartConversations()
		{
			Conversations = ScriptableObject.CreateInstance<DialogueDatabase>();
			Conversations.name = "Conversations";
			Conversations.actors.Add(new CharacterInfo(COMMS_COMMANDER, "Commander", true));
			Encounters = new List<Encounter>();
		}

		/// <summary>
		/// Adds a speaker to Conversations and returns its actor id.
		/// </summary>
		public static int AddActor(string name)
		{
			int id = 1;
			foreach (CharacterInfo actor in Conversations.actors)
			{
				id = System.Math.Max(id, actor.id + 1);
			}
			Conversations.actors.Add(new CharacterInfo(id, name));
			return id;
		}

		/// <summary>
		/// Adds a conversation with these entries (entry 0 starts it) to Conversations.
		/// </summary>
		public static Conversation AddConversation(string title, params DialogueEntry[] entries)
		{
			var conversation = new Conversation(Conversations.conversations.Count + 1, title);
			foreach (DialogueEntry entry in entries)
			{
				conversation.Add(entry);
			}
			Conversations.conversations.Add(conversation);
			return conversation;
		}

		/// <summary>
		/// The Ulooquo: their trading ship (hailed through AlienInteractable, flown by ShipAI, its wreck
		/// dropping salvage as the raider's does), the encounter that brings one in, the home sector's
		/// encounter budget (they begin to arrive two minutes into a game), and their captain's
		/// conversation. Runs at the end of Build.
		/// </summary>
		private static void Aliens()
		{
			Conversations.actors.Add(new CharacterInfo(COMMS_ULOOQUO, "Ulooquo Captain"));
			AlienConversation();

			AlienShip = Ship(Host.Build.Prefab(ALIEN_SHIP), ALIEN_TEAM, new[] { ("Bridge", 0, 0), ("Cargo", 0, 1), ("Engine", 0, -1), ("Reactor", -1, 0), ("Turret", 1, 0) });
			AlienShip.prefabName = ALIEN_SHIP;
			AlienShip.threatModel = 5f;
			AlienShip.dropType = DropType.SALVAGE;
			AlienShip.mapIconPrefab = Station.mapIconPrefab;
			AlienShip.gameObject.AddComponent<ShipAI>();
			AlienInteractable hail = AlienShip.gameObject.AddComponent<AlienInteractable>();
			hail.actor = ALIEN_ACTOR;
			hail.shipName = "Lantern";
			foreach (ShipModule module in AlienShip.GetComponentsInChildren<ShipModule>(true))
			{
				module.gameObject.layer = LayerMask.NameToLayer("Ship");
			}
			Host.Build.Finish(AlienShip.gameObject, false);
			Persistents.Add(AlienShip);

			Encounter traders = ScriptableObject.CreateInstance<Encounter>();
			traders.name = ALIEN_ENCOUNTER;
			traders.teamId = ALIEN_TEAM;
			traders.ships = new List<Ship> { AlienShip };
			traders.spawnDistance = 40f;
			Encounters.Add(traders);

			SectorEncounters encounters = Sectors[0].gameObject.AddComponent<SectorEncounters>();
			encounters.teamStrengths = new List<TeamStrength> { new TeamStrength { teamId = ALIEN_TEAM, strength = 1f } };
			encounters.maxThreat = 30f;
			encounters.maxRolls = 2;
			encounters.encounterPeriod = 60f;
			encounters.lastEncounterTime = 60f;
		}

		/// <summary>
		/// The Ulooquo team (a child of the TeamManager): what they trade and at what prices (in
		/// titanium), and the lore they sell.
		/// </summary>
		public static Team AlienTeam(GameObject teamManager)
		{
			Team team = Host.Build.Child<Team>(teamManager, "Ulooquo");
			team.teamId = ALIEN_TEAM;
			team.displayNameOverride = "Ulooquo";
			team.preferedResource = Commodity.TITANIUM;
			team.tradeText = "The Ulooquo trade in anything that fits in a hold.";
			team.turretProjectiles = new List<Projectile> { Plasma };
			team.startingPrices = new List<CommodityPrice>
			{
				new CommodityPrice { commodity = Commodity.TITANIUM, price = 10f },
				new CommodityPrice { commodity = Commodity.FOOD, price = 5f },
				new CommodityPrice { commodity = Commodity.FUEL, price = 8f },
				new CommodityPrice { commodity = Commodity.GOLD, price = 40f },
			};
			team.buyableLore = new List<BuyableLore>
			{
				new BuyableLore
				{
					loreId = Lore.ULOOQUO_HOMEWORLD, price = 20, menuText = "Where is your homeworld?",
					buyResultText = "Our world circles a blue star, three gates beyond this one.",
				},
				new BuyableLore
				{
					loreId = Lore.ULOOQUO_GATES, lorePrerequisite = Lore.ULOOQUO_HOMEWORLD, price = 40,
					menuText = "How do you cross the gates?", buyResultText = "We sing to them. They answer those who know the song.",
				},
			};
			return team;
		}

		/// <summary>
		/// The Ulooquo captain's conversation: a greeting (a gift of titanium, their currency, the first
		/// time), then trade, the lore for sale (up to three offers, each shown if the player can pay),
		/// a gift of titanium that warms them, a threat that turns them hostile, and farewell.
		/// </summary>
		private static void AlienConversation()
		{
			int[] menu = { 10, 11, 12, 13, 14 };
			var entries = new List<DialogueEntry>
			{
				AlienLine(0, string.Empty, string.Empty, string.Empty, 1, 2),
				AlienLine(1, "Greetings, [var=shipName]. We are the Ulooquo. Take this titanium as a sign of peace.",
					"Variable[\"visits\"] == 0", "TellPlayer(\"ULOOQUO_MET\"); Give(\"TITANIUM\", 30)", menu),
				AlienLine(2, "Welcome back, Commander [var=playerName]. What do you seek?", "Variable[\"visits\"] > 0", string.Empty, menu),
				AlienReply(10, "Show us your wares.", string.Empty, "Trade(\"ULOOQUO\")", 20),
				AlienReply(11, "What do you know that we don't?", string.Empty, "ShuffleLore(\"ULOOQUO\"); PopulateLoreBuy(\"ULOOQUO\")", 21),
				AlienReply(12, "Take ten titanium as a gift.", "GetResources(\"TITANIUM\") >= 10 and not GetFlag(\"GIFT\")",
					"Take(\"TITANIUM\", 10); AdjustDisposition(2); SetFlag(\"GIFT\")", 22),
				AlienReply(13, "Leave this sector or be destroyed.", string.Empty, "AdjustDisposition(-5)", 23),
				AlienReply(14, "Farewell.", string.Empty, string.Empty, 24),
				AlienLine(20, "Our holds are open.", string.Empty, string.Empty, menu),
				AlienLine(21, "We could tell you: [var=LORE_LIST]", string.Empty, string.Empty, 30, 31, 32, 33),
				AlienLine(22, "A generous gift. The Ulooquo remember their friends.", string.Empty, string.Empty, menu),
				AlienLine(23, "So be it. The Ulooquo do not forget a threat.", string.Empty, string.Empty),
				AlienLine(24, "May your stars burn long, [var=shipName].", string.Empty, string.Empty),
				AlienReply(33, "Nothing today.", string.Empty, string.Empty, 20),
			};
			for (int n = 1; n <= 3; n++)
			{
				string slot = "Variable[\"LORE_" + n + "_";
				entries.Add(AlienReply(29 + n, "[var=LORE_" + n + "_MENU]",
					"Variable[\"LORE_COUNT\"] >= " + n + " and Variable[\"CURRENCY_AVAILABLE\"] >= " + slot + "PRICE\"]",
					"BuyLore(\"ULOOQUO\", " + slot + "LORE\"])", 39 + n));
				entries.Add(AlienLine(39 + n, "[var=LORE_" + n + "_RESULT]", string.Empty, string.Empty, menu));
			}
			AddConversation(ALIEN_CONVERSATION, entries.ToArray());
		}

		/// <summary>
		/// A line of the Ulooquo captain's.
		/// </summary>
		private static DialogueEntry AlienLine(int id, string text, string condition, string script, params int[] links)
		{
			return new DialogueEntry(id, COMMS_ULOOQUO, text, string.Empty, condition, script, links);
		}

		/// <summary>
		/// A response of the player's: the button shows its menu text.
		/// </summary>
		private static DialogueEntry AlienReply(int id, string text, string condition, string script, params int[] links)
		{
			return new DialogueEntry(id, COMMS_COMMANDER, text, text, condition, script, links);
		}
	}
}
