// The title scene: the meta objects that live across scenes, and the title screen with its menus.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
	/// <summary>
	/// Builds the title scene as the editor laid it out. The meta objects (managers that live across
	/// scenes) are built the first time only; MetaManager keeps them when other scenes load.
	/// </summary>
	public static partial class TitleScene
	{
		/// <summary>
		/// The version string MetaManager is given as gameVersion in BuildMeta.
		/// </summary>
		public const string GameVersion = "1.0.0";

		/// <summary>
		/// Difficulty names, easiest first; the slider runs from -2 to 2 over them.
		/// </summary>
		public static readonly string[] DifficultyNames = { "Explorer", "Easy", "Normal", "Hard", "Brutal" };

		/// <summary>
		/// Startup registers this builder under MetaManager.TITLE_SCENE and loads it first. The
		/// Meta object is made only when no MetaManager exists yet, so returning to the title scene
		/// reuses the first one. The title screen itself is built again each time.
		/// </summary>
		public static void Build()
		{
			if (!Manager<MetaManager>.Exists)
			{
				BuildMeta();
			}
			BuildMainScreen();
		}

		/// <summary>
		/// The managers that live across scenes, on one object: MetaManager keeps it on scene loads.
		/// </summary>
		private static void BuildMeta()
		{
			// One object carries every cross-scene manager, so MetaManager keeps them all on a
			// scene load by keeping this object.
			GameObject meta = Host.Build.Root("Meta");
			meta.AddComponent<GameTaskManager>();
			OptionsManager options = meta.AddComponent<OptionsManager>();
			InputMapper inputMapper = meta.AddComponent<InputMapper>();
			LocalizationManager localization = meta.AddComponent<LocalizationManager>();
			SoundManager sound = meta.AddComponent<SoundManager>();
			MetaUIManager metaUI = meta.AddComponent<MetaUIManager>();
			AssetManager assets = meta.AddComponent<AssetManager>();
			meta.AddComponent<GameAnalytics>();
			MetaManager metaManager = meta.AddComponent<MetaManager>();
			meta.AddComponent<InputController>();
			meta.AddComponent<EventSystem>();

			// The bindings come from DefaultInputs: one entry per action, with a second key or
			// KeyCode.None.
			inputMapper.defaultInputs = DefaultInputs();

			// Localization: the locales, the sources the managers name, the server's addresses.
			localization.locales = new List<Locale>
			{
				new Locale { displayName = "English", code = "en-us", experimental = false },
			};
			// English is added first, then AddLocales appends German and French, so English stays
			// the first entry.
			AddLocales(localization.locales);
			// Joined with a forward slash onto Application.dataPath, which Startup sets from
			// --data, HOST_DATA_PATH or the found src/ folder.
			localization.localizationDir = Application.dataPath + "/StreamingAssets/Localization";
			// Startup.Start assigns Server and starts it before it registers and loads the scenes,
			// so the server's addresses exist when this runs.
			localization.translationsUrl = Startup.Server.TranslationsUrl;
			localization.suggestionUrl = Startup.Server.SuggestionUrl;
			GameObject sources = Host.Build.Child(meta, "Localization");
			// Source makes a child named after the id and sets the same id. Each source's object
			// name therefore equals its sourceId.
			localization.dialogueLocalization = Source<DialogueLocalizationSource>(sources, "CONVERSATIONS");
			localization.anomalyLocalization = Source<DialogueLocalizationSource>(sources, "ANOMALIES");
			localization.difficultyLocalization = Source<KeyValueLocalizationSource>(sources, "DIFFICULTY");
			// Adds keys DIFFICULTY_0 (Explorer) through DIFFICULTY_4 (Brutal): one key per name,
			// for the slider's five whole values from −2 to 2.
			for (int i = 0; i < DifficultyNames.Length; i++)
			{
				localization.difficultyLocalization.symbols.Add(new KeyValue { key = "DIFFICULTY_" + i, defaultValue = DifficultyNames[i] });
			}
			KeyValueLocalizationSource general = Source<KeyValueLocalizationSource>(sources, "GENERAL");
			general.symbols.Add(new KeyValue { key = "TRANSLATIONS", defaultValue = "Translations" });
			general.symbols.Add(new KeyValue { key = "TRANSLATIONS_CAVEAT", defaultValue = "This translation is a work in progress." });
			general.symbols.Add(new KeyValue { key = "LOADING", defaultValue = "Loading..." });
			// Collected at this point, inactive children included, so a source added under the
			// Localization child after this line would not be in the list.
			localization.localizationSources = new List<LocalizationSource>(sources.GetComponentsInChildren<LocalizationSource>(true));
			metaUI.generalLocalizations = general;

			// Sound: the UI sounds (MISSING must be there), a source for them, a listener, the pool's prefab.
			GameObject audio = Host.Build.Child(meta, "Audio");
			// Sound sets the cues, interface sounds, music events and the Wwise bridge; the lines
			// after it add the source, listener and pool prefab.
			Sound(sound);
			sound.uiAudio = Host.Build.Child<AudioSource>(audio, "UI Audio");
			sound.microphone = Host.Build.Child<AudioListener>(audio, "Microphone");
			sound.audioPrefab = Content.AudioSourcePrefab;

			// Content lists, as the asset manager's inspector holds them.
			assets.allTechnologies = new List<Technology>(Content.Technologies);
			// Each content list is copied, so the asset manager can change its list without
			// touching Content's.
			assets.allShipModules = new List<ShipModule>(Content.Modules);
			assets.allSectors = new List<GameSector>(Content.Sectors);
			assets.allPersistents = new List<PersistentObject>(Content.Persistents);
			// Runs after the lists above are set. The conversation database is attached to the
			// dialogue source after it.
			Content.ExplorationAssets(assets, localization);
			localization.dialogueLocalization.database = Content.Conversations;

			// The new game's creator and its generators.
			GameObject creatorObject = Host.Build.Child(meta, "GameCreator");
			GameCreator creator = creatorObject.AddComponent<GameCreator>();
			HybridUniverseGenerator universe = creatorObject.AddComponent<HybridUniverseGenerator>();
			NewSectorGenerator sectors = creatorObject.AddComponent<NewSectorGenerator>();
			creator.startPrefs = new GameStartPrefs();
			creator.playerShipPrefab = Content.PlayerShip;
			// The creator gets a fixed seed and up to 5 attempts; both are plain values here, with
			// no random input.
			creator.maxAttempts = 5;
			creator.seed = 1977;
			universe.warpNexusPrefab = Content.WarpNexus;
			// Every star and orbit list has one entry of frequency 1, and the three orbit lists
			// all hold the same planet.
			universe.maxFreeSectors = 1;
			sectors.stars = Frequencies(Content.Star);
			sectors.innerOrbits = Frequencies(Content.Planet);
			sectors.middleOrbits = Frequencies(Content.Planet);
			sectors.outerOrbits = Frequencies(Content.Planet);

			metaManager.gameVersion = GameVersion;
			metaManager.gameCreator = creator;
			metaManager.maskCanvas = Host.Build.Child<MaskCanvas>(meta, "MaskCanvas");
			// Story fills the missions and the start state, and Content.FlightAssets then adds its
			// assets to the same manager.
			Story(assets, metaManager);
			Content.FlightAssets(assets);

			// The dialogues the meta UI shows anywhere.
			GameObject ui = Host.Build.Child(meta, "MetaUI");
			// The alert can be dismissed. Its title and text are TranslatedText elements, and its
			// one button calls MetaUIManager.CloseAlert.
			metaUI.alertDialogue = Modal<AlertDialogue>(ui, "AlertDialogue", true);
			metaUI.alertDialogue.title = TranslatedText(metaUI.alertDialogue.gameObject, "Title");
			metaUI.alertDialogue.content = TranslatedText(metaUI.alertDialogue.gameObject, "Text");
			AddButton(metaUI.alertDialogue.gameObject, "CloseButton", "OK", metaUI.CloseAlert);
			// The confirmation cannot be dismissed; it closes only through Yes or No.
			ConfirmationDialogue confirmation = Modal<ConfirmationDialogue>(ui, "ConfirmationDialogue", false);
			metaUI.confirmationDialogue = confirmation;
			AddButton(confirmation.gameObject, "ConfirmButton", "Yes", confirmation.Confirm);
			AddButton(confirmation.gameObject, "CancelButton", "No", confirmation.Cancel);
			// Controller help gets a CanvasFader that starts hidden.
			metaUI.controllerHelp = Host.Build.Child<ControllerHelp>(ui, "ControllerHelp", typeof(CanvasFader));
			metaUI.controllerHelp.GetComponent<CanvasFader>().startVisible = false;
			metaUI.feedbackForm = Host.Build.Child<FeedbackForm>(ui, "FeedbackForm");
			LocalizationSuggestDialogue suggest = Modal<LocalizationSuggestDialogue>(ui, "SuggestDialogue", true);
			localization.suggestDialogue = suggest;
			// The submit button is kept on the dialogue; the close button is not.
			suggest.submit = AddButton(suggest.gameObject, "SubmitButton", "Submit", suggest.Submit);
			AddButton(suggest.gameObject, "CloseButton", "Close", suggest.Close);
			// The options menu is built under MetaUI, so it lives with the Meta object across
			// scenes.
			options.optionsMenu = BuildOptionsMenu(ui);

			// Finished after every manager's fields and the meta UI are set.
			Host.Build.Finish(meta);
		}

		/// <summary>
		/// The title screen: MainScreen with the main menu, the new game form, the load and credits
		/// dialogues and the transition into the game.
		/// </summary>
		private static void BuildMainScreen()
		{
			GameObject root = Host.Build.Root("MainScreen");
			MainScreen screen = root.AddComponent<MainScreen>();
			root.AddComponent<Animator>();
			// The news address comes from the started server; without news the main menu shows the
			// default line set below.
			screen.newsUrl = Startup.Server.NewsUrl;

			// Main menu: starts inactive, MainScreen.Start wakes it and shows it after a second.
			GameObject mainMenuObject = Host.Build.Child(root, "MainMenu", false);
			MainMenu mainMenu = mainMenuObject.AddComponent<MainMenu>();
			// The source sits on the menu object. Labels, called after the last button, collects
			// the localizers under it, so an item added after that call would not be translated.
			UILocalizationSource mainLabels = Localized(mainMenuObject, "MAIN_MENU");
			screen.mainMenu = mainMenu;
			mainMenu.mainScreen = screen;
			GameObject mainPanel = Host.Build.Child(mainMenuObject, "Panel");
			mainMenu.canvasGroup = mainPanel.AddComponent<CanvasGroup>();
			mainMenu.newGameButton = Host.Build.Button(mainPanel, "NewGameButton", "NEW_GAME", "New Game", mainMenu.NewGame);
			mainMenu.continueButton = Host.Build.Button(mainPanel, "ContinueButton", "CONTINUE", "Continue", mainMenu.Continue);
			Host.Build.Button(mainPanel, "LoadGameButton", "LOAD_GAME", "Load Game", screen.OpenLoadMenu);
			Host.Build.Button(mainPanel, "OptionsButton", "OPTIONS", "Options", mainMenu.Options);
			Host.Build.Button(mainPanel, "CreditsButton", "CREDITS", "Credits", screen.OpenCredits);
			Host.Build.Button(mainPanel, "QuitButton", "QUIT", "Quit", mainMenu.Quit);
			mainMenu.languageDropdown = Host.Build.Child<TMP_Dropdown>(mainPanel, "LanguageDropdown");
			mainMenu.languageDropdown.captionText = Host.Build.Child<TextMeshProUGUI>(mainMenu.languageDropdown.gameObject, "Label");
			// The listener ignores the new index and passes the dropdown itself to
			// LanguageChanged.
			mainMenu.languageDropdown.onValueChanged.AddListener(value => mainMenu.LanguageChanged(mainMenu.languageDropdown));
			mainMenu.newsText = Host.Build.Text(mainPanel, "News", "No news from headquarters.");
			Labels(mainLabels);
			// Runs after every item exists. LayOutMainMenu walks the panel's children in creation
			// order, so a button inserted between these lines moves every later item down by 60.
			LayOutMainMenu(mainPanel);

			screen.newGameMenu = BuildNewGameMenu(root);
			screen.loadMenu = BuildLoadMenu(root);
			screen.creditsMenu = BuildCreditsMenu(root);
			// The menu music source is a child of the title screen's root, so it goes away with
			// that screen.
			MenuMusic(root);

			// The transition into the game: the loading panel with its tip.
			EnterGameWorldTransition transition = Host.Build.Child<EnterGameWorldTransition>(root, "EnterGameWorldTransition");
			// The loading panel's fader starts hidden, and the loading label and tip text are
			// built under it.
			transition.loadingCanvasFader = Host.Build.Child<CanvasFader>(transition.gameObject, "Loading", typeof(CanvasGroup));
			transition.loadingCanvasFader.startVisible = false;
			transition.loadingText = Host.Build.Label(transition.loadingCanvasFader.gameObject, "LoadingText", "LOADING", "Loading...");
			transition.tipText = Host.Build.Text(transition.loadingCanvasFader.gameObject, "Tip", string.Empty);
			transition.loadingTips = new List<string>
			{
				"Tip: dock at the station to repair, research and rebuild your ship.",
				"Tip: planets hide anomalies; scan them with the surveyor.",
				"Tip: warp nexuses lead to distant sectors.",
			};
			// The transition's delay is set to 2.
			transition.transitionDelay = 2f;

			Host.Build.Finish(root);
		}

		private static NewGameMenu BuildNewGameMenu(GameObject root)
		{
			// Built inactive; the panel's CanvasGroup also starts at alpha 0, per the comment
			// below.
			GameObject menuObject = Host.Build.Child(root, "NewGameMenu", false);
			NewGameMenu menu = menuObject.AddComponent<NewGameMenu>();
			UILocalizationSource labels = Localized(menuObject, "NEW_GAME");
			GameObject panel = Host.Build.Child(menuObject, "Panel");
			menu.canvasGroup = panel.AddComponent<CanvasGroup>();
			// Hidden until the SHOW animation has played.
			menu.canvasGroup.alpha = 0f;
			// FadeClip drives the same CanvasGroup, setting its alpha to 1 or 0 when the show or
			// hide clip ends.
			menuObject.AddComponent<FadeClip>().group = menu.canvasGroup;

			Host.Build.Label(panel, "Title", "TITLE", "New Game");
			Host.Build.Label(panel, "CommanderLabel", "COMMANDER", "Commander");
			// The name field sits at y 100 and the ship field at y 50 in the panel.
			menu.nameField = Field(panel, "NameField", 100f);
			Host.Build.Label(panel, "ShipLabel", "SHIP", "Ship");
			menu.shipField = Field(panel, "ShipField", 50f);
			Host.Build.Label(panel, "DifficultyTitle", "DIFFICULTY", "Difficulty");
			menu.difficultySlider = Host.Build.Child<Slider>(panel, "DifficultySlider");
			// Whole numbers from −2 to 2 give five positions, one for each entry in
			// DifficultyNames.
			menu.difficultySlider.minValue = -2f;
			menu.difficultySlider.maxValue = 2f;
			menu.difficultySlider.wholeNumbers = true;
			// The value is ignored; DifficultySlider gets no argument.
			menu.difficultySlider.onValueChanged.AddListener(value => menu.DifficultySlider());
			menu.difficultyLabel = Host.Build.Text(panel, "DifficultyLabel", string.Empty);
			menu.difficultyNames = new List<string>(DifficultyNames);
			menu.validation = Host.Build.Text(panel, "Validation", string.Empty);
			menu.newGameButton = Host.Build.Button(panel, "BeginButton", "BEGIN", "Begin", menu.NewGame);
			menu.newGameButton.transform.localPosition = new Vector3(0f, -50f, 0f);
			// Begin sits at (0, −50) and Cancel 100 to its right.
			Host.Build.Button(panel, "CancelButton", "CANCEL", "Cancel", menu.Cancel).transform.localPosition = new Vector3(100f, -50f, 0f);
			Labels(labels);
			return menu;
		}

		private static LoadGameMenu BuildLoadMenu(GameObject root)
		{
			// The load menu can be dismissed. Its widgets go into the modal's Content child.
			LoadGameMenu menu = Modal<LoadGameMenu>(root, "LoadGameMenu", true);
			GameObject content = menu.GetComponent<ModalDialogue>().canvasGroup.gameObject;
			UILocalizationSource labels = Localized(menu.gameObject, "LOAD_GAME");
			Host.Build.Label(content, "Title", "TITLE", "Load Game");
			menu.text = Host.Build.Text(content, "Message", string.Empty);
			menu.selectionContainer = Host.Build.Child<RectTransform>(content, "Saves");

			// The row every save is shown with (cloned per save; the prototype stays hidden).
			LoadGameSelection row = Host.Build.Child<LoadGameSelection>(menu.selectionContainer.gameObject, "SaveRow", typeof(Button));
			row.loadGameMenu = menu;
			// A persistent listener is stored with the row, unlike one added with AddListener, so
			// rows cloned from this prototype keep the click.
			row.GetComponent<Button>().onClick.AddPersistentListener(row.OnClick);
			// The Selected image starts off.
			row.background = Host.Build.Child<Image>(row.gameObject, "Selected");
			row.background.gameObject.SetActive(false);
			CompleteLoadMenu(row);

			// The menu keeps the Button under the UIButton, not the UIButton itself.
			menu.loadButton = Host.Build.Button(content, "LoadButton", "LOAD", "Load", menu.LoadGame).Button;
			Host.Build.Button(content, "DeleteButton", "DELETE", "Delete", menu.DeleteSelected);
			Host.Build.Button(content, "CloseButton", "CLOSE", "Close", menu.Close);
			Labels(labels);
			return menu;
		}

		private static CreditsMenu BuildCreditsMenu(GameObject root)
		{
			// The credits are one dismissable modal with a fixed text and a close button.
			CreditsMenu menu = Modal<CreditsMenu>(root, "CreditsMenu", true);
			GameObject content = menu.GetComponent<ModalDialogue>().canvasGroup.gameObject;
			UILocalizationSource labels = Localized(menu.gameObject, "CREDITS");
			Host.Build.Label(content, "Title", "TITLE", "Credits");
			Host.Build.Text(content, "CreditsText", "Made by a small team of space enthusiasts.\nThanks for playing.");
			Host.Build.Button(content, "CloseButton", "CLOSE", "Close", menu.Close);
			Labels(labels);
			return menu;
		}

		/// <summary>
		/// The options menu (its two areas, the controls it shows, each wired to its handler).
		/// </summary>
		private static OptionsMenu BuildOptionsMenu(GameObject parent)
		{
			OptionsMenu menu = Modal<OptionsMenu>(parent, "OptionsMenu", true);
			GameObject content = menu.GetComponent<ModalDialogue>().canvasGroup.gameObject;
			UILocalizationSource labels = Localized(menu.gameObject, "OPTIONS");
			// The menu keeps the title's TextMesh, not the label object.
			menu.title = Host.Build.Label(content, "Title", "TITLE", "Options").TextMesh;
			menu.optionsPanel = Host.Build.Child<PanelArea>(content, "OptionsPanel");
			menu.keyboardPanel = Host.Build.Child<PanelArea>(content, "ControlsPanel");
			// _title holds each area's plain title string.
			menu.optionsPanel._title = "Options";
			menu.keyboardPanel._title = "Controls";
			GameObject area = menu.optionsPanel.gameObject;
			menu.masterVolumeSlider = Host.Build.Child<Slider>(area, "MasterVolume");
			menu.musicVolumeSlider = Host.Build.Child<Slider>(area, "MusicVolume");
			menu.gameVolumeSlider = Host.Build.Child<Slider>(area, "GameVolume");
			menu.uiVolumeSlider = Host.Build.Child<Slider>(area, "UIVolume");
			menu.windowed = Host.Build.Child<Toggle>(area, "Windowed");
			// Each listener ignores the new value and passes its widget to the menu's handler.
			menu.windowed.onValueChanged.AddListener(value => menu.WindowedChanged(menu.windowed));
			menu.resolutionDropdown = Host.Build.Child<TMP_Dropdown>(area, "Resolution");
			menu.resolutionDropdown.onValueChanged.AddListener(value => menu.ResolutionChanged(menu.resolutionDropdown));
			menu.qualityDropdown = Host.Build.Child<TMP_Dropdown>(area, "Quality");
			menu.qualityDropdown.onValueChanged.AddListener(value => menu.QualityChanged(menu.qualityDropdown));
			menu.maxAudioSlider = Host.Build.Child<Slider>(area, "MaxAudio");
			menu.maxAudioSlider.onValueChanged.AddListener(value => menu.MaxAudioChanged(menu.maxAudioSlider));
			menu.parallaxSlider = Host.Build.Child<Slider>(area, "Parallax");
			menu.parallaxSlider.onValueChanged.AddListener(value => menu.ParallaxChanged(menu.parallaxSlider));
			menu.controllerDetect = Host.Build.Child<Toggle>(area, "ControllerDetect");
			menu.controllerDetect.onValueChanged.AddListener(value => menu.ControllerChange(menu.controllerDetect));
			menu.cruiseDelaySlider = Host.Build.Child<Slider>(area, "CruiseDelay");
			menu.cruiseDelaySlider.onValueChanged.AddListener(value => menu.CruiseDelayChange(menu.cruiseDelaySlider));
			menu.gameZoomSlider = Host.Build.Child<Slider>(area, "GameZoom");
			menu.gameZoomSlider.onValueChanged.AddListener(value => menu.GameZoomChange(menu.gameZoomSlider));
			menu.mapZoomSlider = Host.Build.Child<Slider>(area, "MapZoom");
			menu.mapZoomSlider.onValueChanged.AddListener(value => menu.MapZoomChange(menu.mapZoomSlider));
			menu.zoomScaleSlider = Host.Build.Child<Slider>(area, "ZoomScale");
			menu.zoomScaleSlider.onValueChanged.AddListener(value => menu.ZoomScaleChange(menu.zoomScaleSlider));
			menu.warpAutoSave = Host.Build.Child<Toggle>(area, "WarpAutoSave");
			menu.warpAutoSave.onValueChanged.AddListener(value => menu.WarpAutoSaveChange(menu.warpAutoSave));
			// Each area's nav button opens that area through ShowOptions or ShowControls.
			menu.optionsPanel.navButton = Host.Build.Button(content, "OptionsTab", "OPTIONS_TAB", "Options", menu.ShowOptions);
			menu.keyboardPanel.navButton = Host.Build.Button(content, "ControlsTab", "CONTROLS_TAB", "Controls", menu.ShowControls);
			Host.Build.Button(content, "CloseButton", "CLOSE", "Close", menu.Close);
			// Runs after every widget above exists. Its Range calls detach the handlers while
			// setting a slider's range and value, so these listeners do not fire during the build.
			CompleteOptionsMenu(menu);
			// Runs last, so the captions CompleteOptionsMenu adds are among the localizers
			// collected.
			Labels(labels);
			return menu;
		}

		/// <summary>
		/// One binding per action the game reads, with its default keys.
		/// </summary>
		private static List<InputEntry> DefaultInputs()
		{
			// 19 bindings, each action once. KeyCode.None marks a binding with only one key.
			return new List<InputEntry>
			{
				Input(InputAction.FORWARD, "Forward", KeyCode.W, KeyCode.UpArrow),
				Input(InputAction.BACK, "Reverse", KeyCode.S, KeyCode.DownArrow),
				Input(InputAction.LEFT, "Turn left", KeyCode.A, KeyCode.LeftArrow),
				Input(InputAction.RIGHT, "Turn right", KeyCode.D, KeyCode.RightArrow),
				Input(InputAction.ZOOM_IN, "Zoom in", KeyCode.Equals, KeyCode.KeypadPlus),
				Input(InputAction.ZOOM_OUT, "Zoom out", KeyCode.Minus, KeyCode.KeypadMinus),
				Input(InputAction.MAP_TOGGLE, "Map", KeyCode.M, KeyCode.None),
				Input(InputAction.HOPPER, "Hopper jump (hold)", KeyCode.H, KeyCode.None),
				Input(InputAction.TURBO_TOGGLE, "Turbo", KeyCode.T, KeyCode.None),
				Input(InputAction.CRUISE_TOGGLE, "Auto-thrust", KeyCode.C, KeyCode.None),
				Input(InputAction.CYCLE_TARGET_UP, "Next target", KeyCode.Q, KeyCode.None),
				Input(InputAction.SHIELDS, "Shields", KeyCode.F, KeyCode.None),
				Input(InputAction.INTERACT, "Interact", KeyCode.E, KeyCode.None),
				Input(InputAction.CYCLE_SECONDARY, "Next secondary weapon", KeyCode.R, KeyCode.None),
				Input(InputAction.FIRE_SECONDARY, "Fire secondary weapon", KeyCode.Space, KeyCode.None),
				Input(InputAction.QUICK_SAVE, "Quick save", KeyCode.F5, KeyCode.None),
				Input(InputAction.QUICK_LOAD, "Quick load", KeyCode.F7, KeyCode.None),
				Input(InputAction.TOGGLE_UI, "Show or hide the HUD", KeyCode.F1, KeyCode.None),
				Input(InputAction.SHIP_INFO, "Ship info", KeyCode.I, KeyCode.None),
			};
		}

		private static InputEntry Input(InputAction action, string description, KeyCode key1, KeyCode key2)
		{
			// Every default binding has an empty comment.
			return new InputEntry { action = action, description = description, comment = string.Empty, key1 = key1, key2 = key2 };
		}

		private static List<PersistentFrequency> Frequencies(PersistentObject persistent)
		{
			// A one-entry list: the object, with frequency 1.
			return new List<PersistentFrequency> { new PersistentFrequency { persistent = persistent, frequency = 1 } };
		}

		private static T Source<T>(GameObject parent, string sourceId) where T : LocalizationSource
		{
			T source = Host.Build.Child<T>(parent, sourceId);
			source.sourceId = sourceId;
			return source;
		}

		/// <summary>
		/// A dialogue the meta UI stacks: T with its ModalDialogue, a hidden content panel.
		/// </summary>
		internal static T Modal<T>(GameObject parent, string name, bool allowDismiss) where T : Component
		{
			// ModalDialogue is added beside T on the same object. All of a dialogue's contents go
			// into the CanvasGroup child named Content, which callers reach through
			// modal.canvasGroup.
			T dialogue = Host.Build.Child<T>(parent, name, typeof(ModalDialogue));
			ModalDialogue modal = dialogue.GetComponent<ModalDialogue>();
			modal.allowDismiss = allowDismiss;
			modal.canvasGroup = Host.Build.Child<CanvasGroup>(dialogue.gameObject, "Content");
			return dialogue;
		}

		/// <summary>
		/// A text in a dialogue's content whose symbol the meta UI sets for translation suggestions.
		/// </summary>
		private static TextMeshProUGUI TranslatedText(GameObject dialogue, string name)
		{
			// The text is built in the dialogue's Content child, with a TranslationDisplayElement
			// on its own object.
			TextMeshProUGUI text = Host.Build.Text(dialogue.GetComponent<ModalDialogue>().canvasGroup.gameObject, name, string.Empty);
			text.gameObject.AddComponent<TranslationDisplayElement>();
			return text;
		}

		private static UIButton AddButton(GameObject dialogue, string name, string text, UnityEngine.Events.UnityAction onClick)
		{
			// Passes no localize id; Labels skips any localizer whose id is null or empty.
			return Host.Build.Button(dialogue.GetComponent<ModalDialogue>().canvasGroup.gameObject, name, null, text, onClick);
		}

		private static TMP_InputField Field(GameObject parent, string name, float y)
		{
			TMP_InputField field = Host.Build.Child<TMP_InputField>(parent, name);
			field.textComponent = Host.Build.Child<TextMeshProUGUI>(field.gameObject, "Text");
			// Only the field's height is set; it stays at x 0.
			field.transform.localPosition = new Vector3(0f, y, 0f);
			return field;
		}

		private static UILocalizationSource Localized(GameObject menu, string sourceId)
		{
			// Added to the menu object itself, so Labels' search from it covers the whole menu's
			// subtree.
			UILocalizationSource source = menu.AddComponent<UILocalizationSource>();
			source.sourceId = sourceId;
			return source;
		}

		/// <summary>
		/// The localizers under the source, as the editor's export collects them.
		/// </summary>
		private static void Labels(UILocalizationSource source)
		{
			var localizers = new List<TextMeshLocalizer>();
			// Inactive objects are included. The menus built inactive, such as NewGameMenu and
			// MainMenu, would otherwise give no localizers at all.
			foreach (TextMeshLocalizer localizer in source.GetComponentsInChildren<TextMeshLocalizer>(true))
			{
				// Texts with no localize id are skipped, so they keep their given text.
				if (!string.IsNullOrEmpty(localizer.localizeId))
				{
					localizers.Add(localizer);
				}
			}
			// Replaces the source's array instead of adding to it, so calling Labels twice on a
			// source keeps only the second result.
			source.textMeshLocalizers = localizers.ToArray();
		}
	}

	/// <summary>
	/// Stands in for the show and hide animation clips of a panel: at their end (the animation events
	/// OpenComplete and CloseComplete) the panel is fully shown or hidden.
	/// </summary>
	public class FadeClip : MonoBehaviour
	{
		/// <summary>
		/// The CanvasGroup whose alpha the two animation events set.
		/// </summary>
		public CanvasGroup group;

		private void OpenComplete()
		{
			// Called by name as the animation event OpenComplete, so it stays private.
			group.alpha = 1f;
		}

		private void CloseComplete()
		{
			// Called by name as the animation event CloseComplete.
			group.alpha = 0f;
		}
	}
}
