// The game scene: the game's managers, the player and cameras, the map, and the in-game UI panels.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	/// <summary>
	/// Builds the game scene as the editor laid it out: one object per manager (named after it), the
	/// player with its cameras, the map, the ship builder's grid, and the UI with the panels that
	/// GameUIManager holds. The game itself begins when MetaManager hears the scene is ready.
	/// </summary>
	public static partial class GameScene
	{
		/// <summary>
		/// Startup registers this method as the game scene's builder and loads the title scene
		/// first. Every object is made under one root, and Host.Build.Finish runs only after all
		/// the partial builders below have set their fields. The helpers find objects by name that
		/// earlier lines made: BuildWeapons, for example, looks up TeamManager and its PLAYER
		/// child, so it has to run after the team lines.
		/// </summary>
		public static void Build()
		{
			GameObject root = Host.Build.Root("Game");

			GameManager game = Host.Build.Child<GameManager>(root, "GameManager");
			// Transients is a plain sibling of the managers. GameManager gets only its transform,
			// and nothing is put under it here.
			game.transients = Host.Build.Child(root, "Transients").transform;
			game.gameStartDate = new GameManager.Date { year = 2250, month = 3, day = 1 };
			Host.Build.Child<GameEventManager>(root, "GameEventManager");
			GameWorld world = Host.Build.Child<GameWorld>(root, "GameWorld");
			// The music source is nested under GameWorld's own object, not under the root.
			world.musicSource = Host.Build.Child<WorldMusicSource>(world.gameObject, "WorldMusic");
			// The backdrop is its own child of the root, not of EnvironmentManager's object; only
			// its transform is handed over.
			Host.Build.Child<EnvironmentManager>(root, "EnvironmentManager").backdrop = Host.Build.Child(root, "Backdrop").transform;
			Host.Build.Child<LoreManager>(root, "LoreManager");
			Host.Build.Child<LogManager>(root, "LogManager");
			Host.Build.Child<TradeManager>(root, "TradeManager");
			Host.Build.Child<DropManager>(root, "DropManager");
			Host.Build.Child<TechnologyManager>(root, "TechnologyManager");
			Host.Build.Child<DiscoveryManager>(root, "DiscoveryManager");
			Host.Build.Child<AnomalyManager>(root, "AnomalyManager");
			Host.Build.Child<InteractionManager>(root, "InteractionManager");
			Host.Build.Child<ConversationManager>(root, "ConversationManager");
			Host.Build.Child<EncounterManager>(root, "EncounterManager");
			Host.Build.Child<TooltipManager>(root, "TooltipManager");
			Host.Build.Child<ModManager>(root, "ModManager").playerModFile = "mods.json";

			MissionManager missions = Host.Build.Child<MissionManager>(root, "MissionManager");
			// The mission texts' source sits on MissionManager's object and is not under the Meta
			// object's Localization child.
			MissionLocalizationSource missionText = missions.gameObject.AddComponent<MissionLocalizationSource>();
			missionText.sourceId = "MISSIONS";
			// Manager<LocalizationManager>.Instance has to exist here. It lives on the Meta object
			// that TitleScene.BuildMeta makes, and Startup loads the title scene before this one
			// can be built.
			Manager<LocalizationManager>.Instance.missionLocalization = missionText;

			TeamManager teams = Host.Build.Child<TeamManager>(root, "TeamManager");
			teams.friendlyColor = new Color(0f, 1f, 0f);
			teams.enemyColor = new Color(1f, 0f, 0f);
			teams.defaultTeamPrefab = Content.TeamPrefab;
			// BuildWeapons later appends the weapon stats to this same list. Assigning the list
			// again after that call would drop them.
			teams.defaultStats = Content.DefaultStats();
			// Only one starting disposition, between the player and Content.HOME_TEAM. Every other
			// pair of teams gets whatever TeamManager gives it by default.
			teams.startingDispositions = new List<TeamDisposition>
			{
				new TeamDisposition { team1 = TeamId.PLAYER, team2 = Content.HOME_TEAM, disposition = 10f },
			};
			// Content.Teams is given TeamManager's object as its parent, and BuildWeapons later
			// looks for a child named PLAYER there.
			Content.Teams(teams.gameObject);

			GameObject pool = Host.Build.Child(root, "PoolingManager");
			// The factory gets its own copy of the list, so adding to or removing from it leaves
			// Content.Pooled as it was.
			pool.AddComponent<PrefabFactory>().prefabs = new List<GameObject>(Content.Pooled);
			pool.AddComponent<PoolingManager>();

			Shipbuilder shipbuilder = Host.Build.Child<Shipbuilder>(root, "Shipbuilder");
			shipbuilder.shipGrid = Host.Build.Child<ShipGrid>(shipbuilder.gameObject, "ShipGrid");
			// GridCell builds the cell prefab, which the grid holds and does not put into the
			// scene.
			shipbuilder.shipGrid.cellPrefab = GridCell();
			shipbuilder.shipGrid.horizontalSpacing = Content.HEX_WIDTH;
			shipbuilder.shipGrid.verticalSpacing = Content.HEX_HEIGHT;

			CameraController cameras = Host.Build.Child<CameraController>(root, "Cameras");
			// Game camera: starts at 500, between 150 and 2000. Map camera: starts at 6000,
			// between 2000 and 30000. The game camera's ceiling is the map camera's floor, so the
			// two height ranges meet at 2000 and never overlap.
			cameras.startGameHeight = 500f;
			cameras.minGameElevation = 150f;
			cameras.maxGameElevation = 2000f;
			cameras.startMapHeight = 6000f;
			cameras.minMapElevation = 2000f;
			cameras.maxMapElevation = 30000f;
			// Each camera sits at its start height above CameraController's object and looks
			// straight down.
			cameras.gameCamera = Camera(cameras.gameObject, "GameCamera", cameras.startGameHeight);
			// Tagged MainCamera so that Camera.main returns the game camera.
			cameras.gameCamera.gameObject.tag = "MainCamera";
			// The map camera is made at its start height but left inactive; the game camera is the
			// one that starts in use.
			cameras.mapCamera = Camera(cameras.gameObject, "MapCamera", cameras.startMapHeight);
			cameras.mapCamera.gameObject.SetActive(false);

			Player player = Host.Build.Child<Player>(root, "Player");
			player.cameraController = cameras;

			MapManager map = Host.Build.Child<MapManager>(root, "MapManager");
			map.cameraController = cameras;
			map.mapContainer = Host.Build.Child(map.gameObject, "Map Elements").transform;
			map.nexusSelection = Host.Build.Child<NexusSelection>(map.gameObject, "NexusSelection");
			map.mapTipPrefab = MapTip();
			map.logMapIconPrefab = NoteIcon();
			// Fixed at the origin, looking down: the cursor's offset from the player is read at a depth of the game
			// camera's height / 100, so its view is as wide as the map camera's at the height CameraController raises
			// that one to (by the map's aspect). It renders nothing.
			map.coordinateCamera = Camera(map.gameObject, "CoordinateCamera", 0f);
			// Turns the map camera's vertical field of view into its horizontal one,
			// 2·atan(tan(v/2)·width/height), and uses that as this camera's vertical one. The
			// product is a double before the division by Screen.height, so no integer division
			// happens. Example: v = 60° at 1920×1080 gives tan 30° × 1.778 ≈ 1.026, atan ≈ 45.7°,
			// so about 91.5°. The screen size is read once, at build time.
			map.coordinateCamera.fieldOfView = 2f * (float)System.Math.Atan(System.Math.Tan(cameras.mapCamera.fieldOfView * 0.5f * Mathf.Deg2Rad) * Screen.width / Screen.height) * Mathf.Rad2Deg;
			map.coordinateCamera.enabled = false;

			// BuildUI needs the map camera for the map's camera texture, so it runs after the
			// cameras exist.
			BuildUI(root, cameras);
			// Story and Flight get the map and teams built above; the later builders find what
			// they need under the root.
			Story(root, map);
			Flight(root, map, teams);
			Host.Build.Child<DevUtil>(root, "DevUtil");
			BuildCombat(root);
			BuildWeapons(root);
			BuildDefence(root);
			Aliens(root);
			BuildStation(root);
			Sound(root);

			// Runs last, after every partial builder has added its objects and set its fields.
			Host.Build.Finish(root);
		}

		/// <summary>
		/// GameUIManager and the panels it holds; each panel starts as its script leaves it at Awake.
		/// </summary>
		private static void BuildUI(GameObject root, CameraController cameras)
		{
			GameUIManager ui = Host.Build.Child<GameUIManager>(root, "UI");
			GameObject go = ui.gameObject;
			// The HUD's CanvasFader gets a CanvasGroup beside it. The log, stardate and resources
			// are built under it, so they fade with it as one group.
			ui.nonEssentialHUD = Host.Build.Child<CanvasFader>(go, "HUD", typeof(CanvasGroup));
			ui.log = Host.Build.Child<HudLog>(ui.nonEssentialHUD.gameObject, "HudLog");
			Host.Build.Child<Stardate>(ui.nonEssentialHUD.gameObject, "Stardate", typeof(TMPro.TextMeshProUGUI));
			Host.Build.Child<ResourceHud>(ui.nonEssentialHUD.gameObject, "Resources");
			// The prompt gets both a CanvasGroup and a CanvasFader. Clearing startVisible on the
			// next line makes it start hidden.
			ui.technicalPrompt = Host.Build.Child<TechnicalPrompt>(go, "TechnicalPrompt", typeof(CanvasGroup), typeof(CanvasFader));
			ui.technicalPrompt.GetComponent<CanvasFader>().startVisible = false;
			ui.saveIcon = Host.Build.Child<SaveIcon>(go, "SaveIcon");
			ui.alert = Host.Build.Child<Alert>(go, "Alert", typeof(CanvasGroup));
			ui.interactionPrompt = Host.Build.Child<InteractionPrompt>(go, "InteractionPrompt");
			ui.crewMessages = Host.Build.Child<CrewMessages>(go, "CrewMessages");
			ui.edgedar = Host.Build.Child<Edgedar>(go, "Edgedar");
			// The icon prototype lives under Edgedar but is switched off, so the prototype itself
			// never shows.
			ui.edgedar.iconPrototype = Host.Build.Child<EdgedarIcon>(ui.edgedar.gameObject, "EdgedarIcon");
			ui.edgedar.iconPrototype.gameObject.SetActive(false);
			ui.taskbar = Host.Build.Child<Taskbar>(go, "Taskbar");

			// The last argument is allowDismiss. It is false for the station, dialogue, survey and
			// game-over panels, and true for the menu, ship info, notes and trade panels.
			ui.stationScreen = TitleScene.Modal<StationUI>(go, "StationScreen", false);
			ui.dialoguePanel = TitleScene.Modal<DialoguePanel>(go, "DialoguePanel", false);
			ui.dialoguePanel.uiControls = Controls(ui.dialoguePanel.gameObject);
			ui.surveyPanel = TitleScene.Modal<SurveyPanel>(go, "SurveyPanel", false);
			ui.surveyPanel.uiControls = Controls(ui.surveyPanel.gameObject);
			// Exploration receives the UI manager after the dialogue and survey panels exist, and
			// before the menu panel is added.
			Exploration(root, ui);
			ui.menuPanel = TitleScene.Modal<MenuPanel>(go, "MenuPanel", true);
			// The menu's buttons go into the modal's Content child, the part the dialogue shows
			// and hides, not onto the panel object itself.
			GameObject menu = ui.menuPanel.GetComponent<ModalDialogue>().canvasGroup.gameObject;
			Host.Build.Button(menu, "ResumeButton", null, "Resume", ui.menuPanel.Close);
			Host.Build.Button(menu, "SaveButton", null, "Save", ui.menuPanel.Save);
			Host.Build.Button(menu, "OptionsButton", null, "Options", ui.menuPanel.Options);
			Host.Build.Button(menu, "QuitToMenuButton", null, "Quit to Menu", ui.menuPanel.QuitToMenu);
			Host.Build.Button(menu, "ExitButton", null, "Exit", ui.menuPanel.Exit);
			ui.shipInfoPanel = TitleScene.Modal<ShipInfo>(go, "ShipInfo", true);
			ui.playerNotePanel = TitleScene.Modal<PlayerNotePanel>(go, "PlayerNotePanel", true);
			ui.tradePanel = TitleScene.Modal<TradePanel>(go, "TradePanel", true);
			ui.gameOverPanel = TitleScene.Modal<GameOverPanel>(go, "GameOverPanel", false);

			ui.mapCanvas = Host.Build.Child<Canvas>(go, "MapCanvas", typeof(RectTransform), typeof(CanvasGroup));
			ui.mapCameraTexture = Host.Build.Child<CameraTexture>(go, "MapCameraTexture");
			// The texture is drawn from the map camera, which starts inactive.
			ui.mapCameraTexture.sourceCamera = cameras.mapCamera;
		}

		/// <summary>
		/// The dialogue area of the dialogue and survey panels: the speaker's line with its continue
		/// button, and the response menu with its (inactive) button prototype.
		/// </summary>
		private static DialogueUIControls Controls(GameObject panel)
		{
			// The dialogue area is built inside the modal's Content child, so it shows and hides
			// with the panel.
			GameObject content = panel.GetComponent<ModalDialogue>().canvasGroup.gameObject;
			var controls = new DialogueUIControls();
			controls.panel = Host.Build.Child(content, "Dialogue");
			controls.npcSubtitles = new SubtitleControls();
			controls.npcSubtitles.teletype = Host.Build.Child(controls.panel, "Subtitle");
			controls.npcSubtitles.continueButton = Host.Build.Child(controls.panel, "ContinueButton");
			controls.responseMenu = Host.Build.Child<RectTransform>(controls.panel, "Responses");
			// The prototype has an empty label and a click that does nothing; it is switched off
			// so the prototype itself never appears.
			controls.responseButtonPrototype = Host.Build.Button(controls.responseMenu.gameObject, "Response", null, string.Empty, () => { });
			controls.responseButtonPrototype.gameObject.SetActive(false);
			return controls;
		}

		/// <summary>
		/// Euler(90, 0, 0) turns the camera's forward axis to point down −Y. The camera therefore
		/// looks straight down from the given height above its parent.
		/// </summary>
		private static Camera Camera(GameObject parent, string name, float height)
		{
			Camera camera = Host.Build.Child<Camera>(parent, name);
			camera.transform.localPosition = new Vector3(0f, height, 0f);
			camera.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
			return camera;
		}

		/// <summary>
		/// The cell is built as a prefab rather than a scene object. Its debug canvas and
		/// coordinate text are children of the prefab.
		/// </summary>
		private static ShipGridCell GridCell()
		{
			GameObject prefab = Host.Build.Prefab("ShipGridCell");
			ShipGridCell cell = prefab.AddComponent<ShipGridCell>();
			cell.outline = Host.Build.Child<Renderer>(prefab, "Outline");
			cell.glow = Host.Build.Child<Renderer>(prefab, "Glow");
			cell.fill = Host.Build.Child<Renderer>(prefab, "Fill");
			cell.debugCanvas = Host.Build.Child<Canvas>(prefab, "Debug");
			cell.debugText = Host.Build.Child<Text>(cell.debugCanvas.gameObject, "Coordinates");
			Host.Build.Finish(prefab, false);
			return cell;
		}

		/// <summary>
		/// The map marker of a player note: a blank visual and a label that fades.
		/// </summary>
		private static NoteMapIcon NoteIcon()
		{
			GameObject prefab = Host.Build.Prefab("NoteMapIcon");
			NoteMapIcon icon = prefab.AddComponent<NoteMapIcon>();
			icon.visual = Host.Build.Child<Renderer>(prefab, "Visual");
			CanvasFader label = Host.Build.Child<CanvasFader>(prefab, "Label", typeof(CanvasGroup));
			// The label starts hidden; only the renderer under Visual shows at first.
			label.startVisible = false;
			Host.Build.Child<TMPro.TextMeshProUGUI>(label.gameObject, "Text");
			Host.Build.Finish(prefab, false);
			return icon;
		}

		private static MapTip MapTip()
		{
			GameObject prefab = Host.Build.Prefab("MapTip");
			MapTip tip = prefab.AddComponent<MapTip>();
			// The tip's fader starts hidden. The MapTip component itself gets no fields set here.
			Host.Build.Child<CanvasFader>(prefab, "Tip", typeof(CanvasGroup)).startVisible = false;
			Host.Build.Finish(prefab, false);
			return tip;
		}
	}
}
