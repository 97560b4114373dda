/*
 * Root of the title screen. Start schedules the main menu to appear after one unscaled second and
 * fetches a news announcement to pass into the main menu. It opens the load and credits menus over
 * the main menu and shows the main menu again when their modals finish closing. ContinueLast
 * enters the game from the most recent save. When input comes from a gamepad, Update keeps some
 * button focused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;
using Newtonsoft.Json;

public class MainScreen : MonoBehaviour
{
	public MainMenu mainMenu;
	public NewGameMenu newGameMenu;
	public LoadGameMenu loadMenu;
	public CreditsMenu creditsMenu;
	public string newsUrl;

	private Animator _animator;

	public Animator Animator {
		get {
			if (_animator == null) {
				_animator = GetComponent<Animator> ();
			}
			return _animator;
		}
	}

	void Start()
	{
		StartCoroutine (DelayedMenuOpen ());
		StartCoroutine (GetNews ());

		// This force these to awake immediately.
		mainMenu.gameObject.SetActive (true);
		newGameMenu.gameObject.SetActive (true);
	}

	void Update()
	{
		// Gamepad controls don't exist in Unity, so we need to craft something if the user has a gamepad plugged in (FU Unity!)
		if (InputController.InputType == InputController.InputDevice.Gamepad) {
			// This crudely assumes there's at least one selectable in the scene, if not we're boned
			if (EventSystem.current.currentSelectedGameObject == null || !EventSystem.current.currentSelectedGameObject.activeInHierarchy) {
				// When nothing usable is selected, the first active, interactable UIButton in
				// child order gets focus; later matches are ignored.
				UIButton firstButton = null;
				foreach (UIButton button in GetComponentsInChildren<UIButton>()) {
					if (button.gameObject.activeInHierarchy == false) {
						continue;
					}
					if (button.Button.interactable == false) {
						continue;
					}
					if (firstButton == null) {
						firstButton = button;
					}
				}
				if (firstButton != null) {
					EventSystem.current.SetSelectedGameObject (firstButton.gameObject);
				}
			}
		}
	}

	public void ContinueLast()
	{
		string lastId = MetaManager.GetLastSaveId ();
		GameData data = MetaManager.GetSaveData (lastId);

		MetaManager.EnterGame (data);
	}

	public void OpenLoadMenu()
	{
		mainMenu.Hide ();
		loadMenu.Open ();
		// Removing before adding keeps a single OpenMain listener however often the menu is
		// opened.
		loadMenu.Modal.onCloseComplete.RemoveListener (OpenMain);
		loadMenu.Modal.onCloseComplete.AddListener (OpenMain);
	}

	public void OpenCredits()
	{
		mainMenu.Hide ();
		creditsMenu.Open ();
		creditsMenu.Modal.onCloseComplete.RemoveListener (OpenMain);
		creditsMenu.Modal.onCloseComplete.AddListener (OpenMain);
	}

	private IEnumerator DelayedMenuOpen()
	{
		// Realtime wait, so a zero time scale does not stall the menu opening.
		yield return new WaitForSecondsRealtime (1.0f);
		mainMenu.Show ();
	}

	private IEnumerator GetNews()
	{
		WWWForm form = new WWWForm ();
		// Universal for globe
		string language = string.Empty;
		form.AddField ("lang", language);

		Debug.Log ("Submitting news request...");

		using UnityWebRequest www = UnityWebRequest.Post (newsUrl, form);
		yield return www.SendWebRequest ();

		Debug.Log ("Response received");

		if (www.isNetworkError || www.isHttpError) {
			Debug.LogError ("Network error retrieving announcements");
		} else if (www.downloadHandler.text.Length > 0) {
			ServerAnnouncement announcement = JsonConvert.DeserializeObject<ServerAnnouncement> (www.downloadHandler.text);
			if (announcement == null) {
				Debug.LogWarning ("Failed to deserialize news");
			}
			mainMenu.News = announcement;
		} else {
			Debug.Log ("News response size was 0.");
		}
	}

	private void OpenMain()
	{
		mainMenu.Show ();
	}
}

/// <summary>
/// Shape of the news response; the shown code reads only news.
/// </summary>
public class ServerAnnouncement
{
	public int id;
	public string newsId;
	public string lang;
	public string news;
	public string posted;
}
