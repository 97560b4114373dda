/*
 * New game form. Show restores the player name, ship name and difficulty from player prefs, and
 * the Difficulty property keeps the slider, label and saved preference in step. NewGame copies the
 * form into the game creator's start prefs and queues StartNewGame, Cancel queues the main menu,
 * and CloseComplete runs whichever action was queued once the hide finishes. Update adds Tab and
 * Shift+Tab navigation and gamepad focus handling.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Sirenix.OdinInspector;

public class NewGameMenu : MonoBehaviour
{
	public TextMeshProUGUI validation;
	public TMP_InputField nameField;
	public TMP_InputField shipField;
	public Slider difficultySlider;
	public TextMeshProUGUI difficultyLabel;
	public CanvasGroup canvasGroup;
	public List<string> difficultyNames;
	public UIButton newGameButton;

	public int Difficulty
	{
		get {
			return (int)difficultySlider.value;
		}

		set {
			// Clamps to the slider range, then maps the offset from minValue to a label index
			// clamped to difficultyNames; with minValue -2 and value 1 the index is 3, giving the
			// key DIFFICULTY.DIFFICULTY_3.
			if (value < difficultySlider.minValue) {
				value = (int)difficultySlider.minValue;
			}
			if (value > difficultySlider.maxValue) {
				value = (int)difficultySlider.maxValue;
			}
			difficultySlider.value = value;

			int localIndex = (int)Mathf.Round (value - difficultySlider.minValue);
			if (localIndex < 0) {
				localIndex = 0;
			}
			if (localIndex > difficultyNames.Count - 1) {
				localIndex = difficultyNames.Count - 1;
			}

			var key = "DIFFICULTY.DIFFICULTY_" + localIndex;
			var localValue = LocalizationManager.GetLocalizedText (key);
			if (string.IsNullOrEmpty (localValue)) {
				Debug.Log ("No localization found for " + key);
			}
			difficultyLabel.text = localValue;
			// Stores the clamped value, which Show reads back the next time the form opens.
			PlayerPrefs.SetInt ("difficulty", value);

		}
	}

	[Button]
	public void InjectDifficultyLocalizationSymbols()
	{
		Manager<LocalizationManager>.Instance.difficultyLocalization.symbols.Clear ();
		for (int i = 0; i < difficultyNames.Count; i++) {
			KeyValue kv = new KeyValue ();
			kv.key = "DIFFICULTY_" + i;
			kv.defaultValue = difficultyNames [i];
			Manager<LocalizationManager>.Instance.difficultyLocalization.symbols.Add (kv);
		}
	}

	private MainScreen mainScreen;
	private Animator animator;
	private System.Action onCloseComplete;

	private void Awake()
	{
		mainScreen = GetComponentInParent<MainScreen> ();
		animator = GetComponent<Animator> ();
		// Input stays off until OpenComplete runs.
		canvasGroup.interactable = false;
		// Force this to awake.
		canvasGroup.gameObject.SetActive (true);
	}

	private void Update()
	{
		// Unity doesn't handle tabbing between fields
		// Batteries NOT included!
		if (Input.GetKeyDown (KeyCode.Tab)) {
			// Handle shift + tab
			if (Input.GetKey(KeyCode.LeftShift)) {
				if (EventSystem.current.currentSelectedGameObject != null) {
					// Shift+Tab follows the selectable's up neighbour and Tab its down neighbour,
					// so the order comes from the UI navigation setup.
					Selectable nextSelectable = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable> ().FindSelectableOnUp ();
					if (nextSelectable != null) {
						nextSelectable.Select ();
					}
				}
			} else { // Lowly tab
				if (EventSystem.current.currentSelectedGameObject != null) {
					Selectable nextSelectable = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable> ().FindSelectableOnDown ();
					if (nextSelectable != null) {
						nextSelectable.Select ();
					}
				}
			}
		}

		// Gamepad controls don't exist in Unity, so we need to craft something if the user has a gamepad plugged in (FU Unity!)
		if (InputController.InputType == InputController.InputDevice.Gamepad) {
			// This crudely assumes there's at least one selectable in the scene, if not we're boned
			if (EventSystem.current.currentSelectedGameObject == null) {
				// Focuses the first interactable, active selectable among the children when
				// nothing is selected.
				foreach (Selectable selectable in GetComponentsInChildren<Selectable>()) {
					if (selectable.interactable && selectable.gameObject.activeInHierarchy) {
						selectable.Select ();
						break;
					}
				}
			}

			if (EventSystem.current.currentSelectedGameObject == nameField.gameObject || EventSystem.current.currentSelectedGameObject == shipField.gameObject) {
				Debug.Log (EventSystem.current.currentSelectedGameObject);
				Selectable selectable = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable> ();
				if (selectable != null) {
					// While a text field has focus, a stick push beyond 0.1 in either direction
					// moves focus up or down; this is checked every frame.
					float vertical = Input.GetAxis ("Left Stick Y Axis");
					if (vertical > 0.1f) {
						Selectable upSelectable = selectable.FindSelectableOnUp ();
						upSelectable.Select ();
					} else if (vertical < -0.1f) {
						Selectable downSelectable = selectable.FindSelectableOnDown ();
						downSelectable.Select ();
					}
				}
			}
		}
	}

	public void Show()
	{
		Debug.Log ("Showing new game");
		SoundManager.PlayUI (UISound.OPEN_SURVEY);
		animator.SetTrigger ("SHOW");
		newGameButton.Button.Select ();
		if (PlayerPrefs.HasKey ("playerName")) {
			nameField.text = PlayerPrefs.GetString ("playerName");
		}
		if (PlayerPrefs.HasKey ("shipName")) {
			shipField.text = PlayerPrefs.GetString ("shipName");
		}
		// Without a saved difficulty, the form starts at 0.
		if (PlayerPrefs.HasKey ("difficulty")) {
			Difficulty = PlayerPrefs.GetInt ("difficulty");
		} else {
			Difficulty = 0;
		}
	}

	public void NewGame()
	{
		Manager<MetaManager>.Instance.gameCreator.startPrefs.playerName = nameField.text;
		Manager<MetaManager>.Instance.gameCreator.startPrefs.shipName = shipField.text;
		// Difficulty becomes a power-of-two multiplier: -1 gives 0.5, 0 gives 1 and 2 gives 4,
		// while anything below -1 is fixed at 0.1.
		if (Difficulty < -1) {
			Manager<MetaManager>.Instance.gameCreator.startPrefs.difficulty = 0.1f;
		} else {
			Manager<MetaManager>.Instance.gameCreator.startPrefs.difficulty = Mathf.Pow(2f, (float)Difficulty);
		}
		// Queued before Close so that CloseComplete starts the game once the hide finishes.
		onCloseComplete = StartNewGame;
		Debug.Log (LocalizationManager.GetLocalizedText ("CONVERSATIONS.ALPHA_DELIVERY.FINALLY_GOT_1_DIALOGUE"));
		Close ();
	}

	public void Cancel()
	{
		Close ();
		onCloseComplete = mainScreen.mainMenu.Show;
	}

	public void Close()
	{
		animator.SetTrigger ("HIDE");
		canvasGroup.interactable = false;
		SoundManager.PlayUI (UISound.CLOSE_SURVEY);
	}

	private void StartNewGame()
	{
		// Passes no save data, whereas MainScreen.ContinueLast passes the last save.
		MetaManager.EnterGame (null);
	}

	private void OpenComplete()
	{
		canvasGroup.interactable = true;
	}

	private void CloseComplete()
	{
		// The queued action is not cleared here, so it stays set until NewGame or Cancel replaces
		// it.
		if (onCloseComplete != null) {
			onCloseComplete ();
		}
	}

	public void DifficultySlider()
	{
		// Gonna be all eh about this. Set to the slider value, which will then run readout.
		Difficulty = (int)difficultySlider.value;
	}
}
