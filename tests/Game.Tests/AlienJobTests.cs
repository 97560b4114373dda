using System.Collections.Generic;
using Host;
using UnityEngine;
using Xunit;

/// <summary>
/// The alien jobs, driven as a player drives the program: hailing a Ulooquo trader and talking with
/// its captain (whose lines run the game's Lua functions), trading, buying lore, the traders' mood
/// and AI, and their arrival in the home sector.
/// </summary>
public class AlienJobTests
{
	private static readonly string[] NewGame =
	{
		"frames 90", "send MainMenu NewGame", "frames 5",
		"set NameField Ada", "set ShipField Dawn", "set DifficultySlider 1",
		"send NewGameMenu NewGame", "frames 180",
	};

	/// <summary>
	/// A new game, a trader summoned 50 units to starboard, the ship turned towards it and hailed.
	/// </summary>
	private static Harness Hail()
	{
		return new Harness().Run(NewGame).Run("lua Summon(\"Ulooquo Trader\")", "key D 90", "key E", "frames 5");
	}

	private static List<Ship> Traders()
	{
		return GameWorld.ActiveShips.FindAll(ship => ship.Owner.teamId == TeamId.ULOOQUO);
	}

	private static int Cargo(Commodity commodity)
	{
		return Player.GetResourceQty(commodity);
	}

	/// <summary>
	/// F1: hailing the trader opens its captain's conversation in the dialogue panel, the player
	/// answers with the response buttons, and the closing line's continue ends it with a comm log.
	/// </summary>
	[Fact]
	public void Hail_OpensTheCaptainsConversation_ClosingItLogsTheCommLog()
	{
		using (Harness game = Hail())
		{
			string screen = game.Screen();
			Assert.Contains("Dialogue/Subtitle: Greetings, Dawn. We are the Ulooquo.", screen);
			Assert.Contains("Response(Clone)/Label: Farewell.", screen);
			Assert.Equal(GameManager.GameContext.MODAL_DIALOG, GameManager.Context);

			game.Run("click Farewell.", "frames 2");
			Assert.Contains("Dialogue/Subtitle: May your stars burn long, Dawn.", game.Screen());
			game.Run("click ContinueButton", "frames 30");

			Assert.Equal(GameManager.GameContext.IN_GAME, GameManager.Context);
			Assert.DoesNotContain("Dialogue/Subtitle", game.Screen());
			LogItem log = LogManager.LogItems.Find(item => item.title == "Comm Log: Ulooquo Captain");
			Assert.Contains("Commander Ada's Response: Farewell.", log.text);
			Assert.Contains("+30 Titanium", log.text);
			Assert.Equal(string.Empty, game.Faults());
		}
	}

	/// <summary>
	/// F2: the captain's scripts act on the game: the greeting tells the player of the Ulooquo and
	/// gives titanium; the gift takes it, warms the team (friendly) and sets a flag of this
	/// interaction that hides the gift from then on; set again and cleared once, the flag is gone.
	/// GiveRange gives from min up to max, both included.
	/// </summary>
	[Fact]
	public void CaptainsScripts_TellGiveTakeAdjustDispositionAndSetFlags()
	{
		using (Harness game = Hail())
		{
			Assert.True(LoreManager.PlayerKnows(Lore.ULOOQUO_MET));
			Assert.Equal(30, Cargo(Commodity.TITANIUM));

			game.Run("click Take ten titanium as a gift.", "frames 2");
			Assert.Equal(20, Cargo(Commodity.TITANIUM));
			Assert.Equal(2f, TeamManager.GetDisposition(TeamId.ULOOQUO, TeamId.PLAYER));
			Assert.True(TeamManager.GetTeam(TeamId.ULOOQUO).IsFriend(TeamId.PLAYER));
			string screen = game.Screen();
			Assert.Contains("Dialogue/Subtitle: A generous gift.", screen);
			Assert.DoesNotContain("Take ten titanium as a gift.", screen);

			game.Run("lua SetFlag(\"GIFT\")", "lua ClearFlag(\"GIFT\")");
			Assert.False(Manager<InteractionManager>.Instance.GetFlag("GIFT"));

			game.Run("lua for i = 1, 20 do GiveRange(\"GOLD\", 1, 2) end");
			Assert.InRange(Cargo(Commodity.GOLD), 21, 40);
		}
	}

	/// <summary>
	/// F1/F2: a script tag in the captain's line runs once; one in the ship name the player typed is
	/// shown as typed and runs nothing.
	/// </summary>
	[Fact]
	public void ScriptTags_RunOnceFromTheLine_NeverFromATypedName()
	{
		using (var game = new Harness())
		{
			Content.Conversations.GetConversation(Content.ALIEN_CONVERSATION).dialogueEntries[1].DefaultDialogueText += "[lua(Give(\"GOLD\", 1))]";
			game.Run("frames 90", "send MainMenu NewGame", "frames 5", "set ShipField Dawn[lua(Give(\"GOLD\", 5))]",
				"send NewGameMenu NewGame", "frames 180", "lua Summon(\"Ulooquo Trader\")", "key D 90", "key E", "frames 5");
			Assert.Contains("Dialogue/Subtitle: Greetings, Dawn[lua(Give(\"GOLD\", 5))]. We are", game.Screen());
			Assert.Equal(1, Cargo(Commodity.GOLD));
		}
	}

	/// <summary>
	/// F3: "Show us your wares" opens the trade panel for the Ulooquo in this sector; buying and
	/// selling move goods and titanium between the ship's cargo and the partner's stock.
	/// </summary>
	[Fact]
	public void Trade_BuysAndSellsAgainstTheShipsCargoAndThePartnersStock()
	{
		using (Harness game = Hail().Run("click Show us your wares.", "frames 30"))
		{
			TradePartner partner = TradeManager.GetTradePartner(TeamId.ULOOQUO, GameWorld.PlayerSector);
			int stock = partner.GetAvailable(Commodity.FOOD);
			Assert.Contains("Content/title: Ulooquo", game.Screen());

			int price = partner.GetQtyBuyPrice(Commodity.FOOD, 4);
			game.Run("set quantityInput 4", "click buyButton", "frames 2");
			Assert.Contains("Content/message: Bought 4 Food for " + price + " Titanium.", game.Screen());
			Assert.Equal(4, Cargo(Commodity.FOOD));
			Assert.Equal(30 - price, Cargo(Commodity.TITANIUM));
			Assert.Equal(stock - 4, partner.GetAvailable(Commodity.FOOD));

			int pay = partner.GetQtySellPrice(Commodity.FOOD, 4);
			Assert.InRange(pay, 1, price);
			game.Run("click sellButton", "frames 2");
			Assert.Contains("Content/message: Sold 4 Food for " + pay + " Titanium.", game.Screen());
			Assert.Equal(0, Cargo(Commodity.FOOD));
			Assert.Equal(30 - price + pay, Cargo(Commodity.TITANIUM));
			Assert.Equal(stock, partner.GetAvailable(Commodity.FOOD));
			Assert.Equal(string.Empty, game.Faults());
		}
	}

	/// <summary>
	/// What the player cannot pay for or does not hold is refused, and nothing changes hands.
	/// </summary>
	[Fact]
	public void Trade_RefusesWhatThePlayerCannotPayForOrDoesNotHold()
	{
		using (Harness game = Hail().Run("click Show us your wares.", "frames 30"))
		{
			game.Run("set quantityInput 100", "click buyButton", "frames 2");
			Assert.Contains("Content/message: Not enough Titanium: ", game.Screen());
			game.Run("click sellButton", "frames 2");
			Assert.Contains("Content/message: Only 0 Food in the hold.", game.Screen());
			Assert.Equal(30, Cargo(Commodity.TITANIUM));
			Assert.Equal(0, Cargo(Commodity.FOOD));
		}
	}

	/// <summary>
	/// F4: the captain offers the lore the player lacks; buying it tells the player, logs the
	/// purchase and takes the price; then the lore it was the prerequisite of is on the list, but
	/// not offered while the player cannot pay for it.
	/// </summary>
	[Fact]
	public void BuyingLore_TellsThePlayer_ThenListsWhatItUnlocks()
	{
		using (Harness game = Hail().Run("click What do you know that we don't?", "frames 2"))
		{
			string screen = game.Screen();
			Assert.Contains("We could tell you: Where is your homeworld? (20 Titanium)", screen);
			Assert.DoesNotContain("How do you cross the gates?", screen);

			game.Run("click Where is your homeworld?", "frames 2");
			Assert.True(LoreManager.PlayerKnows(Lore.ULOOQUO_HOMEWORLD));
			Assert.Equal(10, Cargo(Commodity.TITANIUM));
			Assert.Contains("Dialogue/Subtitle: Our world circles a blue star", game.Screen());
			Assert.Contains(LogManager.LogItems, item => item.title == "Purchased: Where is your homeworld?");

			game.Run("click What do you know that we don't?", "frames 2");
			screen = game.Screen();
			Assert.Contains("We could tell you: How do you cross the gates? (40 Titanium)", screen);
			Assert.DoesNotContain("Response(Clone)/Label: How do you cross the gates?", screen);
			Assert.Contains("Response(Clone)/Label: Nothing today.", screen);
		}
	}

	/// <summary>
	/// The next conversation with the captain (Lua Talk, which takes an actor's name in any case)
	/// finds the visit of the first counted: a returning visitor's greeting, and no second gift.
	/// </summary>
	[Fact]
	public void NextConversation_GreetsAReturningVisitor_WithoutASecondGift()
	{
		using (Harness game = Hail().Run("click Farewell.", "frames 2", "click ContinueButton", "frames 30", "lua Talk(\"ulooquo\")", "frames 2"))
		{
			Assert.Contains("Dialogue/Subtitle: Welcome back, Commander Ada. What do you seek?", game.Screen());
			Assert.Equal(30, Cargo(Commodity.TITANIUM));
		}
	}

	/// <summary>
	/// F5: threatening the captain turns the Ulooquo hostile: their ship attacks the player's and
	/// their captain ignores hails.
	/// </summary>
	[Fact]
	public void Threat_TurnsTheTradersHostile_TheyAttackAndIgnoreHails()
	{
		using (Harness game = Hail().Run("click Leave this sector or be destroyed.", "frames 2", "click ContinueButton", "frames 300"))
		{
			Assert.Equal(-5f, TeamManager.GetDisposition(TeamId.ULOOQUO, TeamId.PLAYER));
			AttackCommand attack = Assert.IsType<AttackCommand>(Traders()[0].GetComponent<ShipAI>().CurrentCommand);
			Assert.Same(Player.PlayerShip, attack.target);

			game.Run("key E", "frames 5");
			string screen = game.Screen();
			Assert.Contains("InteractionPrompt/title: Ulooquo Lantern (Hostile)", screen);
			Assert.Contains("InteractionPrompt/text: Hail ignored", screen);
			Assert.DoesNotContain("Dialogue/Subtitle", screen);
		}
	}

	/// <summary>
	/// A hit lowers the victim team's disposition toward the aggressor by a hundredth of the damage,
	/// at most 0.2 a hit; that part decays by a tenth each minute.
	/// </summary>
	[Fact]
	public void Damage_LowersTheVictimsDisposition_AndThatDecaysEachMinute()
	{
		using (Harness game = new Harness().Run(NewGame).Run("lua Summon(\"Ulooquo Trader\")", "frames 2"))
		{
			Team traders = TeamManager.GetTeam(TeamId.ULOOQUO);
			Health hull = Traders()[0].GetComponentInChildren<Health>();
			hull.TakeDamage(10f, TeamManager.GetTeam(TeamId.SAURID));
			Assert.Equal(-0.1f, traders.GetDisposition(TeamId.SAURID), 3);
			hull.TakeDamage(50f, TeamManager.GetTeam(TeamId.SAURID));
			Assert.Equal(-0.3f, traders.GetDisposition(TeamId.SAURID), 3);

			game.Run("frames 3660");
			Assert.Equal(-0.27f, traders.GetDisposition(TeamId.SAURID), 3);
			Assert.Equal(0f, traders.GetStaticDisposition(TeamId.SAURID));
		}
	}

	/// <summary>
	/// F6: two minutes into a game the home sector's encounters bring a Ulooquo trader in at one of
	/// its planets, where it patrols; Lua SummonEncounter brings one in near the player, and an
	/// unknown encounter brings nothing.
	/// </summary>
	[Fact]
	public void Traders_ArriveAtAPlanetAfterTwoMinutes_OrWhenSummoned()
	{
		using (Harness game = new Harness().Run(NewGame))
		{
			game.Run("frames 6600");
			Assert.Empty(Traders());
			game.Run("frames 900");
			Ship trader = Assert.Single(Traders());
			Assert.Contains(GameWorld.PlayerSector.GetComponentsInChildren<Planet>(), planet => Vector3.Distance(planet.Position, trader.Position) < 60f);
			Assert.IsType<PatrolCommand>(trader.GetComponent<ShipAI>().CurrentCommand);

			game.Run("lua SummonEncounter(\"Ulooquo Traders\", \"\", 0)", "lua SummonEncounter(\"Nobody\", \"\", 0)", "frames 2");
			Assert.Equal(2, Traders().Count);
			Assert.Equal(40f, Vector3.Distance(Traders()[1].Position, Player.PlayerPosition), 0);
			Assert.Contains("No encounter 'Nobody'", game.Errors.ToString());
		}
	}
}
