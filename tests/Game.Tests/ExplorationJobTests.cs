using System;
using UnityEngine;
using Xunit;
using State = PlanetInteractable.PlanetInteractionState;

/// <summary>
/// Exploration as a player drives it: scanning a planet, surveying its anomaly with the lander,
/// surveying the celestial anomaly in space, and the discoveries these make. The new game starts
/// beside the moon Vesta (ruins), with the beacon cloud ahead.
/// </summary>
public class ExplorationJobTests
{
	private static readonly string[] NewGame =
	{
		"frames 90", "send MainMenu NewGame", "frames 5",
		"set NameField Ada", "set ShipField Dawn", "send NewGameMenu NewGame", "frames 180",
	};

	/// <summary>Scan (E, 2.4 s) and open the survey (E, then the lander's flight out).</summary>
	private static readonly string[] ScanAndLand = { "key E", "frames 150", "key E", "frames 900" };

	private static PlanetInteractable Planet(string name)
	{
		return GameObject.Find(name).GetComponent<PlanetInteractable>();
	}

	private static CelestialInteractable Beacon()
	{
		return GameObject.Find("Beacon Cloud").GetComponent<CelestialInteractable>();
	}

	private static bool Discovered(string name)
	{
		return DiscoveryManager.HasPlayerDiscovered(DiscoveryManager.GetDiscovery(name));
	}

	[Fact]
	public void ScanningAPlanet_TakesItsTimeThenGrantsTheScanDiscoveryAndShowsTheAnomaly()
	{
		using (var game = new Harness().Run(NewGame))
		{
			Assert.Contains("InteractionPrompt/title: Vesta", game.Screen());
			Assert.Contains("InteractionPrompt/text: Interact to scan", game.Screen());
			int points = Player.ResearchPoints;

			game.Run("key E", "frames 130");
			Assert.Equal(State.UNSCANNED, Planet("Vesta").State);
			Assert.NotNull(Planet("Vesta").GetComponentInChildren<ScanEffect>());

			game.Run("frames 20");
			Assert.Equal(State.UNSURVEYED, Planet("Vesta").State);
			Assert.Null(Planet("Vesta").GetComponentInChildren<ScanEffect>());
			Assert.True(Discovered("Ruins Signal"));
			Assert.Equal(points + 20, Player.ResearchPoints);
			Assert.Equal(0, LoreManager.GetValue("PLANETS_SURVEYED"));
			Assert.Contains("InteractionPrompt/title: Vesta: anomaly detected", game.Screen());
			Assert.Contains("InteractionPrompt/text: Interact to survey", game.Screen());
			Assert.Equal(string.Empty, game.Faults());
		}
	}

	[Fact]
	public void SurveyingAnAnomaly_LandsRunsItsConversationAndCompletesWhenTheLanderIsBack()
	{
		using (var game = new Harness().Run(NewGame))
		{
			PlanetSurveyArgs surveyed = null;
			GameEventManager.PlanetSurveyEvent += (sender, args) => surveyed = args;
			int fuel = Player.GetResourceQty(Commodity.FUEL);

			game.Run(ScanAndLand);
			Assert.Contains("Dialogue/Subtitle: The lander sets down beside a field of broken columns", game.Screen());
			Assert.Contains("Content/dialogueTitle: Planet Anomaly", game.Screen());
			Assert.Equal(GameManager.GameContext.MODAL_DIALOG, GameManager.Context);

			game.Run("click Search the ruins.", "frames 5");
			Assert.Contains("Dialogue/Subtitle: The team brings back fuel cells and a star chart.", game.Screen());
			game.Run("click ContinueButton", "frames 30");
			Assert.Equal("Vesta", surveyed.planet.name);
			Assert.Equal(State.UNSURVEYED, Planet("Vesta").State);
			Assert.True(AnomalyManager.SurveyInProgress);

			game.Run("frames 900");
			Assert.False(AnomalyManager.SurveyInProgress);
			Assert.Equal(State.SURVEY_COMPLETE, Planet("Vesta").State);
			Assert.Equal(1, Player.Instance.anomaliesSurveyed);
			Assert.Equal(1, LoreManager.GetValue("PLANETS_SURVEYED"));
			Assert.Equal(fuel + 10, Player.GetResourceQty(Commodity.FUEL));
			Assert.True(LoreManager.PlayerKnows(Lore.ANCIENT_RUINS));
			LogItem log = LogManager.LogItems.Find(item => item.title == "Planet Anomaly: Ancient Ruins");
			Assert.Contains("Ada's Orders: Search the ruins.", log.text);
			Assert.Contains("+10", log.text);
			Assert.Contains("InteractionPrompt/title: Vesta: survey complete", game.Screen());
			Assert.Equal(string.Empty, game.Faults());
		}
	}

	[Fact]
	public void SurveyingTheBeaconCloud_OpensItsConversationAtOnceAndCompletesOnClose()
	{
		using (var game = new Harness().Run(NewGame))
		{
			game.Run("key W 120", "frames 60");
			Assert.Contains("InteractionPrompt/title: Beacon Cloud: anomaly detected", game.Screen());

			game.Run("key E", "frames 5");
			Assert.Contains("Content/dialogueTitle: Silent Beacon", game.Screen());
			Assert.True(AnomalyManager.SurveyInProgress);
			game.Run("click Decode the signal.", "frames 5", "click ContinueButton", "frames 60");

			Assert.False(AnomalyManager.SurveyInProgress);
			Assert.Equal(CelestialInteractable.InteractionState.SURVEY_COMPLETE, Beacon().State);
			Assert.True(Discovered("Beacon Origin"));
			Assert.True(LoreManager.PlayerKnows(Lore.SILENT_BEACON));
			Assert.NotNull(LogManager.LogItems.Find(item => item.title == "Celestial Anomaly: Silent Beacon"));
			Assert.Contains("InteractionPrompt/title: Beacon Cloud: survey complete", game.Screen());
			Assert.Equal(string.Empty, game.Faults());
		}
	}

	[Fact]
	public void Discovery_ShowsItsCrewMessagePaysRoundedResearchPointsAndTellsItsLoreOnce()
	{
		using (var game = new Harness().Run(NewGame))
		{
			game.Run("frames 120", "click continueButton", "frames 5");
			int points = Player.ResearchPoints;
			game.Run("lua Discover(\"Beacon Origin\")", "frames 5");

			string screen = game.Screen();
			Assert.Contains("CrewMessages/title: Discovery: Beacon Origin", screen);
			Assert.Contains("CrewMessages/text: The beacon's signal names the yard where it was made", screen);
			Assert.Contains("40 Research Points", screen);
			Assert.Equal(points + 40, Player.ResearchPoints);
			Assert.True(LoreManager.PlayerKnows(Lore.SILENT_BEACON));

			game.Run("lua Discover(\"Beacon Origin\")", "frames 5");
			Assert.Equal(points + 40, Player.ResearchPoints);
			Assert.Equal(string.Empty, game.Faults());
		}
	}

	/// <summary>
	/// An order that leaves the survey incomplete: the lander comes back without counting it, and the
	/// survey can be run again from the start and completed.
	/// </summary>
	[Fact]
	public void Survey_LeftIncomplete_CountsNothingAndCanBeRunAgain()
	{
		using (var game = new Harness().Run(NewGame))
		{
			game.Run(ScanAndLand);
			game.Run("click Leave them for now.", "frames 5", "click ContinueButton", "frames 900");
			Assert.Equal(State.SURVEY_INCOMPLETE, Planet("Vesta").State);
			Assert.Equal(0, Player.Instance.anomaliesSurveyed);
			Assert.Equal(0, LoreManager.GetValue("PLANETS_SURVEYED"));
			Assert.Contains("InteractionPrompt/title: Vesta: survey incomplete", game.Screen());

			game.Run("key E", "frames 900", "click Search the ruins.", "frames 5", "click ContinueButton", "frames 900");
			Assert.Equal(State.SURVEY_COMPLETE, Planet("Vesta").State);
			Assert.Equal(1, Player.Instance.anomaliesSurveyed);
			Assert.Equal(string.Empty, game.Faults());
		}
	}

	/// <summary>
	/// A planet whose anomaly has no surface encounter is explored by its scan alone: no survey follows.
	/// </summary>
	[Fact]
	public void Scan_OfAPlanetWithoutASurfaceAnomaly_CompletesItAtOnce()
	{
		using (var game = new Harness().Run(NewGame))
		{
			game.Run("lua Teleport(\"" + Planet("Terra").Planet.persistentId + "\")", "frames 30", "key E", "frames 150");
			Assert.Equal(State.SURVEY_COMPLETE, Planet("Terra").State);
			Assert.True(Discovered("Storm Readings"));
			Assert.Equal(1, LoreManager.GetValue("PLANETS_SURVEYED"));
			Assert.Contains("InteractionPrompt/title: Terra: no anomalies", game.Screen());

			game.Run("key E", "frames 5");
			Assert.False(AnomalyManager.SurveyInProgress);
		}
	}

	/// <summary>
	/// A secret anomaly is found by the scan but shows, and can be surveyed, only once the player
	/// knows its secret.
	/// </summary>
	[Fact]
	public void SecretAnomaly_CanOnlyBeSurveyedOnceThePlayerKnowsTheSecret()
	{
		using (var game = new Harness())
		{
			AnomalyManager.GetAnomaly(Host.Content.RUINS).secretLocation = Lore.SILENT_BEACON;
			game.Run(NewGame).Run("key E", "frames 150", "key E", "frames 5");
			Assert.Equal(State.UNSURVEYED, Planet("Vesta").State);
			Assert.False(AnomalyManager.SurveyInProgress);
			Assert.Contains("InteractionPrompt/title: Vesta: no anomalies", game.Screen());

			game.Run("lua TellPlayer(\"SILENT_BEACON\")", "frames 5");
			Assert.Contains("InteractionPrompt/title: Vesta: anomaly detected", game.Screen());
			game.Run("key E", "frames 5");
			Assert.True(AnomalyManager.SurveyInProgress);
		}
	}

	/// <summary>
	/// A scanned planet marked not surveyable says there is nothing to survey, and E launches no survey.
	/// </summary>
	[Fact]
	public void UnsurveyablePlanet_LaunchesNoSurvey()
	{
		using (var game = new Harness().Run(NewGame))
		{
			Planet("Vesta").surveyable = false;
			game.Run("key E", "frames 150", "key E", "frames 5");
			Assert.Contains("InteractionPrompt/text: Nothing to survey", game.Screen());
			Assert.False(AnomalyManager.SurveyInProgress);
		}
	}

	/// <summary>
	/// A discovery pays its points scaled by anomaly progress (up to 1.5 times), to the nearest 5 and
	/// at least 5: 2 points give 5 at the start; 15 give 20 once one of the two surface anomalies is done.
	/// </summary>
	[Fact]
	public void DiscoveryReward_GrowsWithAnomalyProgress_RoundsToFive_AndIsAtLeastFive()
	{
		using (var game = new Harness().Run(NewGame))
		{
			int points = Player.ResearchPoints;
			game.Run("lua Discover(\"Dust Lanes\")");
			Assert.Equal(points + 5, Player.ResearchPoints);

			game.Run(ScanAndLand).Run("click Search the ruins.", "frames 5", "click ContinueButton", "frames 900");
			Assert.Equal(0.5f, GameManager.AnomalyProgress);
			points = Player.ResearchPoints;
			game.Run("lua Discover(\"Storm Readings\")");
			Assert.Equal(points + 20, Player.ResearchPoints);
		}
	}

	/// <summary>
	/// The generator puts procedural anomalies only on planets of sectors that allow procedural content,
	/// whose environments suit them, and counts the surface anomalies of the universe.
	/// </summary>
	[Fact]
	public void NewUniverse_PlacesTheProceduralAnomalyInAFreeSectorAndCountsSurfaceAnomalies()
	{
		using (var game = new Harness().Run(NewGame))
		{
			SectorData caves = GameManager.GameData.sectors.Find(sector =>
				sector.persistents.Exists(p => p is PlanetData planet && planet.anomaly == Host.Content.CAVES));
			Assert.True(caves.allowProcedural);
			Assert.Equal(2, GameManager.GameData.totalAnomalies);
		}
	}
}
