/*
 * Drives the main menu panel through SHOW and HIDE animator triggers and gates its input through
 * the canvas group. Actions that leave the menu (new game, continue, quit) hide the panel and
 * queue a callback in onCloseComplete, which CloseComplete runs once the hide finishes. While that
 * callback is queued, Update keeps input locked. OpenComplete refreshes the continue button and
 * focuses new game. The language dropdown lists the manager's locales in order, so a dropdown
 * index is also a locale index.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class MainMenu : MonoBehaviour
{
	public MainScreen mainScreen;
	public TextMeshProUGUI newsText;
	public UIButton newGameButton;
	public UIButton continueButton;
	public TMP_Dropdown languageDropdown;
	public Animator menuPanel;
	public CanvasGroup canvasGroup;

	/// <summary>
	/// Text the news label held at Awake, restored whenever News is set to null.
	/// </summary>
	private string defaultNews;
	private System.Action onCloseComplete;

	public ServerAnnouncement News {
		set {
			Debug.Log ("setting news: " + (value == null ? null : value.news));
			if (value == null) {
				newsText.text = defaultNews;
			} else {
				newsText.text = value.news;
			}
		}
	}

	private void Awake()
	{
		canvasGroup.interactable = false;
		defaultNews = newsText.text;
	}

	private void Update()
	{
		// Runs every frame, so the menu stays locked while any modal dialogue is open, whatever
		// else set interactable, and while a chosen action waits for the hide to finish.
		if (MetaUIManager.CurrentModalDialogue != null) {
			canvasGroup.interactable = false;
		} else if (onCloseComplete == null) {
			canvasGroup.interactable = true;
		}
	}

	public void Show()
	{
		menuPanel.gameObject.SetActive (true);
		menuPanel.SetTrigger ("SHOW");
		ShowLanguages ();
	}

	public void Hide()
	{
		canvasGroup.interactable = false;
		menuPanel.SetTrigger ("HIDE");
	}

	public void LanguageChanged(TMP_Dropdown dropdown) {
		// Relies on ShowLanguages having built the options in the same order as locales.
		Locale newLocale = Manager<LocalizationManager>.Instance.locales [dropdown.value];

		LocalizationManager.SetLocale (newLocale.code);
		LocalizationManager.RequestServerUpdates ();
		// Experimental locales raise a translation caveat alert and record in player prefs that it
		// was shown.
		if (newLocale.experimental) {
			string title = Manager<MetaUIManager>.Instance.generalLocalizations.Translate ("TRANSLATIONS");
			string text = Manager<MetaUIManager>.Instance.generalLocalizations.Translate ("TRANSLATIONS_CAVEAT");
			MetaUIManager.Alert (text, title, "GENERAL.TRANSLATIONS_CAVEAT", "GENERAL.TRANSLATIONS");
			PlayerPrefs.SetInt ("localization_caveat", 1);
		}
		// Rebuilds the list so each language name is translated again under the new locale and the
		// selected value follows it.
		ShowLanguages ();
	}

	public void NewGame()
	{
		canvasGroup.interactable = false;
		menuPanel.SetTrigger ("HIDE");
		onCloseComplete = mainScreen.newGameMenu.Show;
	}

	public void Continue() {
		canvasGroup.interactable = false;
		menuPanel.SetTrigger ("HIDE");
		onCloseComplete = mainScreen.ContinueLast;
	}

	public void Options() {
		OptionsManager.ShowOptions ();
	}

	public void Quit() {
		canvasGroup.interactable = false;
		menuPanel.SetTrigger ("HIDE");
		onCloseComplete = Application.Quit;
	}

	private void ShowLanguages()
	{
		languageDropdown.ClearOptions ();
		List<TMP_Dropdown.OptionData> options = new List<TMP_Dropdown.OptionData> ();
		foreach(Locale locale in Manager<LocalizationManager>.Instance.locales) {
			TMP_Dropdown.OptionData option = new TMP_Dropdown.OptionData ();
			string key = "LANGUAGE." + locale.code.ToUpper ();
			option.text = LocalizationManager.GetLocalizedText (key);
			option.image = locale.icon;
			options.Add (option);
		}
		languageDropdown.AddOptions (options);
		languageDropdown.value = LocalizationManager.GetLocaleIndex ();
	}

	private void OpenComplete()
	{
		Refresh ();
		newGameButton.Button.Select ();
		canvasGroup.interactable = true;
	}

	private void CloseComplete()
	{
		if (onCloseComplete != null) {
			onCloseComplete ();
		}
		// Cleared after running so Update can make the menu interactable again.
		onCloseComplete = null;
		menuPanel.gameObject.SetActive (false);
	}

	private void Refresh()
	{
		// Continue is enabled only when the last save's version is compatible with the running
		// game version; otherwise both versions are logged.
		if (Version.IsCompatible(Manager<MetaManager>.Instance.gameVersion, MetaManager.GetLastSaveVersion())) {
			continueButton.Button.interactable = true;
		} else {
			Debug.Log (Manager<MetaManager>.Instance.gameVersion + ":" + MetaManager.GetLastSaveVersion());
			continueButton.Button.interactable = false;
		}
	}
}
