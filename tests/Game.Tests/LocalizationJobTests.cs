using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Host;
using Newtonsoft.Json;
using Server;
using UnityEngine;
using Xunit;

/// <summary>
/// The localization jobs driven as a player drives the program: the news line from the server, changing
/// the language, suggesting a translation; and the rules they rest on (text lookup order, Parse, what is
/// kept across starts, the error paths).
/// </summary>
public class LocalizationJobTests
{
	/// <summary>The pointer over the main menu's New Game label (see TitleScene.LayOutMainMenu).</summary>
	private static readonly string[] SuggestOnNewGame = { "mouse 960 700", "frames 1", "key LeftAlt+Mouse1", "frames 2" };

	private static string Md5(string text)
	{
		return System.Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
	}

	private static Dictionary<string, string> Overrides(Harness game, string code)
	{
		return JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(Path.Combine(game.SavePath, code + ".json")));
	}

	/// <summary>
	/// A2: the server's latest news for every language replaces the news line; with none, the scene's
	/// text stays.
	/// </summary>
	[Fact]
	public void News_FromTheServer_ReachesTheMainMenu_OrTheSceneTextStays()
	{
		using (var game = new Harness())
		{
			Startup.Server.News.Add(new NewsItem { id = 2, newsId = "PATCH", news = "Patch 1.1 is out.", posted = "2024-02-01" });
			Startup.Server.News.Add(new NewsItem { id = 3, newsId = "PATCH_DE", lang = "de", news = "Patch 1.1 ist da.", posted = "2024-02-01" });
			game.Run("frames 90");
			Assert.Contains("Panel/News: Patch 1.1 is out.", game.Screen());
			Assert.Equal(string.Empty, game.Faults());
		}
		using (var game = new Harness())
		{
			Startup.Server.News.Clear();
			game.Run("frames 90");
			Assert.Contains("Panel/News: No news from headquarters.", game.Screen());
			Assert.Equal(string.Empty, game.Faults());
		}
	}

	/// <summary>
	/// A11: choosing German in the dropdown shows the menu in German with the server's newer texts and
	/// saves the choice; choosing the experimental French also shows the caveat and records it.
	/// </summary>
	[Fact]
	public void LanguageChanged_ShowsTheLocaleWithServerTexts_ExperimentalOneWarns()
	{
		using (var game = new Harness())
		{
			Startup.Server.Translations["de"]["MAIN_MENU.QUIT"] = "Spiel beenden";
			game.Run("frames 90", "set LanguageDropdown Deutsch", "frames 2");
			string screen = game.Screen();
			Assert.Contains("NewGameButton/Label: Neues Spiel", screen);
			Assert.Contains("QuitButton/Label: Spiel beenden", screen);
			Assert.Contains("LanguageDropdown/Label: Deutsch", screen);
			Assert.Equal("de", PlayerPrefs.GetString("lang"));
			Assert.Null(MetaUIManager.CurrentModalDialogue);
			Assert.False(PlayerPrefs.HasKey("localization_caveat"));

			game.Run("set LanguageDropdown Français", "frames 2");
			screen = game.Screen();
			Assert.Contains("NewGameButton/Label: Nouvelle partie", screen);
			Assert.Contains("Content/Title: Traductions", screen);
			Assert.Contains("Content/Text: Cette traduction est en cours.", screen);
			Assert.Equal(1, PlayerPrefs.GetInt("localization_caveat"));
			Assert.Equal(string.Empty, game.Faults());
		}
	}

	/// <summary>
	/// A12: Alt + right click on a German label opens the suggestion with the English original and the
	/// current text; the submitted text reaches the suggestion server and is kept at once.
	/// </summary>
	[Fact]
	public void SuggestTranslation_AltRightClickOnALabel_PostsItAndKeepsItAtOnce()
	{
		using (var game = new Harness().Run("frames 90", "set LanguageDropdown Deutsch", "frames 2").Run(SuggestOnNewGame))
		{
			string screen = game.Screen();
			Assert.Contains("Content/originalText: New Game", screen);
			Assert.Contains("translationField/Text: Neues Spiel", screen);

			game.Run("set translationField Neues Abenteuer", "send SuggestDialogue Submit", "frames 2");
			Suggestion sent = Assert.Single(Startup.Server.Suggestions);
			Assert.Equal(("de", "MAIN_MENU.NEW_GAME", "Neues Abenteuer", Md5("New Game"), Manager<GameAnalytics>.Instance.userId),
				(sent.lang, sent.symbol, sent.text, sent.hash, sent.uid));
			Assert.Equal("Neues Abenteuer", Overrides(game, "de")["MAIN_MENU.NEW_GAME"]);
			Assert.Equal("Neues Abenteuer", LocalizationManager.GetLocalizedText("MAIN_MENU.NEW_GAME"));
			Assert.Equal(string.Empty, game.Faults());
		}
	}

	/// <summary>
	/// Lookup order: the player's correction, then the locale's file, then English, then null (English
	/// only when asked for); the server's text never replaces the player's correction.
	/// </summary>
	[Fact]
	public void LocalizedText_PlayerCorrection_ThenTranslation_ThenEnglish_ThenNull()
	{
		using (var game = new Harness().Run("frames 90"))
		{
			File.WriteAllText(Path.Combine(game.SavePath, "fr.json"), "{ \"MAIN_MENU.QUIT\": \"Partir\" }");
			game.Run("set LanguageDropdown Français", "frames 2");
			Assert.Equal("Partir", LocalizationManager.GetLocalizedText("MAIN_MENU.QUIT"));
			Assert.Equal("Nouvelle partie", LocalizationManager.GetLocalizedText("MAIN_MENU.NEW_GAME"));
			Assert.Equal("No news from headquarters.", LocalizationManager.GetLocalizedText("MAIN_MENU.NEWS"));
			Assert.Null(LocalizationManager.GetLocalizedText("MAIN_MENU.NEWS", false));
			Assert.Null(LocalizationManager.GetLocalizedText("MAIN_MENU.NO_SUCH_TEXT"));
			Assert.Contains("QuitButton/Label: Partir", game.Screen());
		}
	}

	/// <summary>
	/// Parse: the interact key always; the commander's and ship's names only once a game has a player.
	/// </summary>
	[Fact]
	public void Parse_PutsInTheInteractKey_AndTheNamesOnlyInAGame()
	{
		const string text = "[playerName] of the [shipName]: press [controls.interact]";
		using (var game = new Harness().Run("frames 90"))
		{
			Assert.Equal("[playerName] of the [shipName]: press E", LocalizationManager.Parse(text));
			game.Run("send MainMenu NewGame", "frames 5", "set NameField Ada", "set ShipField Dawn", "send NewGameMenu NewGame", "frames 180");
			Assert.Equal("Ada of the Dawn: press E", LocalizationManager.Parse(text));
		}
	}

	/// <summary>
	/// The next start comes up in the saved language with the player's corrections (the corrections file
	/// is written with type names and read without).
	/// </summary>
	[Fact]
	public void NextStart_KeepsTheLanguageAndThePlayersCorrections()
	{
		string saves = Path.Combine(Path.GetTempPath(), "host-test-" + System.Guid.NewGuid().ToString("N"));
		try
		{
			using (var game = new Harness(saves).Run("frames 90", "set LanguageDropdown Deutsch", "frames 2"))
			{
				LocalizationManager.SubmitTranslation("de", "MAIN_MENU.NEW_GAME", "Neues Abenteuer");
			}
			using (var game = new Harness(saves).Run("frames 90"))
			{
				Assert.Contains("NewGameButton/Label: Neues Abenteuer", game.Screen());
				Assert.Contains("LanguageDropdown/Label: Deutsch", game.Screen());
				Assert.Equal(string.Empty, game.Faults());
			}
		}
		finally
		{
			if (Directory.Exists(saves))
			{
				Directory.Delete(saves, true);
			}
		}
	}

	/// <summary>
	/// Alt + right click in English points to the feedback form; in another language with no text under
	/// the pointer (it left the label) nothing opens.
	/// </summary>
	[Fact]
	public void SuggestTranslation_InEnglishPointsToFeedback_WithoutATextOpensNothing()
	{
		using (var game = new Harness().Run("frames 90").Run(SuggestOnNewGame))
		{
			Assert.Contains("Content/Text: Please use F8 to submit text corrections", game.Screen());
			game.Run("send Meta CloseAlert", "set LanguageDropdown Deutsch", "frames 2");
			game.Run(SuggestOnNewGame[0], "frames 1", "mouse 10 10", "frames 1", "key LeftAlt+Mouse1", "frames 2");
			Assert.Null(MetaUIManager.CurrentModalDialogue);
			Assert.DoesNotContain("originalText", game.Screen());
		}
	}

	/// <summary>
	/// The servers down: the news line keeps the scene's text (an error logged), a language still loads
	/// from its file, and a suggestion is kept locally while the player is told it failed.
	/// </summary>
	[Fact]
	public void ServersDown_NewsStays_LanguageLoads_SuggestionKeptWithAnAlert()
	{
		using (var game = new Harness())
		{
			Startup.Server.Stop();
			game.Run("frames 90");
			Assert.Contains("Panel/News: No news from headquarters.", game.Screen());
			Assert.Contains("Network error retrieving announcements", game.Faults());

			game.Run("set LanguageDropdown Deutsch", "frames 2").Run(SuggestOnNewGame);
			Assert.Contains("NewGameButton/Label: Neues Spiel", game.Screen());
			game.Run("set translationField Neues Abenteuer", "send SuggestDialogue Submit", "frames 2");
			Assert.Contains("Content/Text: There was an error processing your submission", game.Screen());
			Assert.Equal("Neues Abenteuer", Overrides(game, "de")["MAIN_MENU.NEW_GAME"]);
		}
	}

	/// <summary>
	/// A locale whose file is missing keeps the last language's texts and is not saved as the choice.
	/// </summary>
	[Fact]
	public void SetLocale_WithoutItsFile_KeepsTheLastLanguageAndTheSavedChoice()
	{
		using (var game = new Harness().Run("frames 90", "set LanguageDropdown Deutsch", "frames 2"))
		{
			Manager<LocalizationManager>.Instance.locales.Add(new Locale { displayName = "Klingon", code = "tlh" });
			LocalizationManager.SetLocale("tlh");
			Assert.Equal("de", PlayerPrefs.GetString("lang"));
			Assert.Equal("Neues Spiel", LocalizationManager.GetLocalizedText("MAIN_MENU.NEW_GAME"));
		}
	}
}
