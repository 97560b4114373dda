// The game scene's station parts: the docked-station screen with its command, research and shipyard areas, the
// blueprint panel, the ship builder's camera and light, and the station officers' actors.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static partial class GameScene
	{
		/// <summary>
		/// The shipyard camera's height over the grid and its view's half height (ShipyardScreen eases
		/// it towards the ship's radius plus a margin, never below 7).
		/// </summary>
		public const float SHIPYARD_CAMERA_HEIGHT = 30f;
		public const float SHIPYARD_VIEW = 7f;

		/// <summary>
		/// Lays out the station screen that GameUIManager holds (StationUI with its areas and
		/// buttons), the blueprint panel over it, the ship builder's camera, light and clickable grid
		/// cells, and who the station officers are for the conversation manager. The ship builder
		/// stays at the world's origin: a docked ship is held there, on the sector's plane as every
		/// ship is, and the shipyard camera looks down on it and the grid.
		/// </summary>
		private static void BuildStation(GameObject root)
		{
			GameUIManager ui = root.GetComponentInChildren<GameUIManager>(true);
			Shipbuilder shipbuilder = root.GetComponentInChildren<Shipbuilder>(true);
			// The grid lies just under the modules: a ray down meets a module first and its cell last.
			shipbuilder.shipGrid.transform.localPosition = new Vector3(0f, -0.5f, 0f);
			shipbuilder.shipGrid.cellPrefab.gameObject.AddComponent<SphereCollider>().radius = 0.5f;
			shipbuilder.shipLight = Host.Build.Child<Light>(shipbuilder.gameObject, "ShipLight");
			shipbuilder.shipCamera = Camera(shipbuilder.gameObject, "ShipCamera", SHIPYARD_CAMERA_HEIGHT);
			shipbuilder.shipCamera.orthographic = true;
			shipbuilder.shipCamera.orthographicSize = SHIPYARD_VIEW;

			StationUI station = ui.stationScreen;
			GameObject content = station.GetComponent<ModalDialogue>().canvasGroup.gameObject;
			Host.Build.Child<StationMusicSource>(station.gameObject, "StationMusic").defaultState = MusicState.STATION;
			station.areaTitle = Host.Build.Text(content, "AreaTitle", string.Empty);
			station.panel = Host.Build.Child<RectTransform>(content, "Panel");
			GameObject panel = station.panel.gameObject;
			GameObject tabs = Host.Build.Child(panel, "Tabs");
			station.commandButton = Attracting(Host.Build.Button(tabs, "CommandTab", null, "Command", station.OpenCommand));
			station.researchButton = Host.Build.Button(tabs, "ResearchTab", null, "Research", station.OpenResearch);
			station.shipyardButton = Host.Build.Button(tabs, "ShipyardTab", null, "Shipyard", station.OpenShipyard);
			station.leaveButton = Host.Build.Button(tabs, "LaunchButton", null, "Launch", station.CloseStation);

			station.command = CommandArea(panel, station.commandButton);
			station.research = ResearchArea(panel, station.researchButton);
			station.shipyard = ShipyardArea(panel, station.shipyardButton, ui.gameObject, shipbuilder);
			station.defaultArea = station.command;
			// The news is listed again whenever the station has opened,
			ModalDialogue modal = station.GetComponent<ModalDialogue>();
			modal.onOpenComplete = modal.onOpenComplete ?? new UnityEngine.Events.UnityEvent();
			StationLog log = station.command.GetComponentInChildren<StationLog>(true);
			modal.onOpenComplete.AddListener(log.Refresh);
			// whenever the command tab is clicked,
			station.commandButton.Button.onClick.AddListener(log.Refresh);
			// and when a conversation ends (an officer may have posted news).
			ModalDialogue dialogue = ui.dialoguePanel.GetComponent<ModalDialogue>();
			dialogue.onCloseComplete = dialogue.onCloseComplete ?? new UnityEngine.Events.UnityEvent();
			dialogue.onCloseComplete.AddListener(log.Refresh);
			ui.namedButtons[NamedButton.COMMANDER_BUTTON] = station.command.commanderButton;

			ConversationManager conversations = root.GetComponentInChildren<ConversationManager>(true);
			if (conversations.actorTeams == null)
			{
				conversations.actorTeams = new Dictionary<ActorId, TeamId>();
			}
			foreach (KeyValuePair<ActorId, string> officer in Content.StationOfficers)
			{
				conversations.actorNames[officer.Key] = officer.Value;
				conversations.actorTeams[officer.Key] = Content.HOME_TEAM;
			}
		}

		/// <summary>
		/// An area of the station, shown by its tab (inactive until StationUI opens it).
		/// </summary>
		private static T Area<T>(GameObject panel, string name, string title, UIButton tab) where T : StationScreen
		{
			T area = Host.Build.Child<T>(panel, name);
			area.areaName = title;
			area.navButton = tab;
			area.gameObject.SetActive(false);
			return area;
		}

		/// <summary>
		/// The command area: a button per officer (each with its attract mark) and the station news.
		/// </summary>
		private static CommandScreen CommandArea(GameObject panel, UIButton tab)
		{
			CommandScreen command = Area<CommandScreen>(panel, "CommandScreen", "Command", tab);
			GameObject go = command.gameObject;
			command.commanderButton = Attracting(Host.Build.Button(go, "CommanderButton", null, "Cdre Miranda Price", command.HailCommander));
			command.researcherButton = Attracting(Host.Build.Button(go, "ResearcherButton", null, "Lt. Cmd. Victor Pilman", command.HailResearch));
			command.engineerButton = Attracting(Host.Build.Button(go, "EngineerButton", null, "Lt. John Chiang", command.HailEngineering));

			StationLog log = Host.Build.Child<StationLog>(go, "StationLog");
			Host.Build.Text(log.gameObject, "Heading", "Station News");
			log.logContainer = Host.Build.Child<RectTransform>(log.gameObject, "News");
			GameObject row = Host.Build.Prefab("NewsRow");
			log.prototype = row.AddComponent<LogItemUI>();
			log.prototype.date = Host.Build.Text(row, "Date", string.Empty);
			log.prototype.news = Host.Build.Text(row, "Text", string.Empty);
			Host.Build.Finish(row, false);
			return command;
		}

		/// <summary>
		/// The research area: the technology rows (copied from an inactive row), the research points,
		/// the selected technology's details and the research button.
		/// </summary>
		private static ResearchScreen ResearchArea(GameObject panel, UIButton tab)
		{
			ResearchScreen research = Area<ResearchScreen>(panel, "ResearchScreen", "Research", tab);
			GameObject go = research.gameObject;
			research.branches = new List<TechBranch>(Content.TechBranches);
			research.researchPoints = Host.Build.Text(go, "ResearchPoints", string.Empty);
			research.techList = Host.Build.Child<RectTransform>(go, "Technologies");
			research.techButtonPrototype = Host.Build.Button(research.techList.gameObject, "TechRow", null, string.Empty, () => { });
			research.techButtonPrototype.gameObject.SetActive(false);
			research.details = Host.Build.Text(go, "Details", string.Empty);
			// ResearchScreen wires the click itself when it opens.
			research.researchButton = Host.Build.Button(go, "ResearchButton", null, "Research Technology", () => { });
			return research;
		}

		/// <summary>
		/// The shipyard area: the view of the build grid (the ship builder's camera), the module list
		/// (rows from a prefab), the module details, the ship's figures, the message line, the build and
		/// recycle effects, and the blueprint panel (a dialogue of its own over the station).
		/// </summary>
		private static ShipyardScreen ShipyardArea(GameObject panel, UIButton tab, GameObject uiRoot, Shipbuilder shipbuilder)
		{
			ShipyardScreen shipyard = Area<ShipyardScreen>(panel, "ShipyardScreen", "Shipyard", tab);
			GameObject go = shipyard.gameObject;
			shipyard.cameraTexture = Host.Build.Child<CameraTexture>(go, "ShipView");
			shipyard.cameraTexture.sourceCamera = shipbuilder.shipCamera;
			shipyard.resourceColor = Color.white;
			shipyard.insufficientResourcecolor = new Color(1f, 0.3f, 0.3f);
			shipyard.normalOutline = new Color(0.3f, 0.6f, 1f, 0.5f);
			shipyard.fadedOutline = new Color(0.3f, 0.6f, 1f, 0.2f);
			shipyard.hoverOutline = new Color(1f, 1f, 1f, 1f);
			shipyard.hoverGlow = new Color(0.5f, 0.8f, 1f, 0.5f);
			shipyard.legalBuildFill = new Color(0.2f, 1f, 0.4f, 0.3f);

			ScrollRect list = Host.Build.Child<ScrollRect>(go, "ModuleList");
			list.viewport = Host.Build.Child<RectTransform>(list.gameObject, "Viewport");
			list.content = Host.Build.Child<RectTransform>(list.viewport.gameObject, "Modules");
			shipyard.moduleListScrollRect = list;
			shipyard.moduleListContainer = list.content;
			GameObject row = Host.Build.Prefab("ModuleRow");
			ModuleSelection selection = row.AddComponent<ModuleSelection>();
			selection.button = row.AddComponent<Button>();
			selection.icon = Host.Build.Child<Image>(row, "Icon");
			selection.moduleName = Host.Build.Text(row, "Name", string.Empty);
			selection.cost = Host.Build.Text(row, "Cost", string.Empty);
			Host.Build.Finish(row, false);
			shipyard.moduleSelectionPrefab = selection;

			shipyard.moduleInfo = Host.Build.Child<ModuleInfoPanel>(go, "ModuleInfo");
			shipyard.moduleInfo.title = Host.Build.Text(shipyard.moduleInfo.gameObject, "Title", string.Empty);
			shipyard.moduleInfo.description = Host.Build.Text(shipyard.moduleInfo.gameObject, "Description", string.Empty);
			shipyard.moduleInfo.stats = Host.Build.Text(shipyard.moduleInfo.gameObject, "Stats", string.Empty);
			shipyard.moduleInfo.cost = Host.Build.Text(shipyard.moduleInfo.gameObject, "Cost", string.Empty);
			shipyard.shipStats = Host.Build.Child<ShipStatDisplay>(go, "ShipStats");
			shipyard.shipStats.stats = Host.Build.Text(shipyard.shipStats.gameObject, "Stats", string.Empty);
			shipyard.errorMessage = Host.Build.Child<BuildMessages>(go, "BuildMessages");
			shipyard.errorMessage.text = Host.Build.Text(shipyard.errorMessage.gameObject, "Message", string.Empty);
			shipyard.errorMessage.tipSymbols = new List<string> { "SHIPYARD.TIP_RECYCLE", "SHIPYARD.TIP_BLUEPRINTS" };

			GameObject build = Host.Build.Prefab("ModuleBuildEffect");
			shipyard.buildEffectPrefab = build.AddComponent<ModuleBuildEffect>();
			shipyard.buildEffectPrefab.buildDelay = 0.2f;
			Host.Build.Finish(build, false);
			GameObject recycle = Host.Build.Prefab("ModuleRecycleEffect");
			shipyard.recycleEffectPrefab = recycle.AddComponent<ModuleRecycleEffect>();
			shipyard.recycleEffectPrefab.removeDelay = 0.5f;
			Host.Build.Child<ParticleSystem>(recycle, "Sparks");
			Host.Build.Finish(recycle, false);

			Host.Build.Button(go, "BlueprintsButton", null, "Blueprints", shipyard.OpenBlueprints);
			shipyard.blueprintPanel = BlueprintDialogue(uiRoot);
			return shipyard;
		}

		/// <summary>
		/// The blueprint panel: a dialogue with the blueprint rows (copied from an inactive row), the
		/// details and message lines, build and delete, and the name and description to save the ship
		/// under.
		/// </summary>
		private static BlueprintPanel BlueprintDialogue(GameObject uiRoot)
		{
			BlueprintPanel blueprints = TitleScene.Modal<BlueprintPanel>(uiRoot, "BlueprintPanel", true);
			GameObject content = blueprints.GetComponent<ModalDialogue>().canvasGroup.gameObject;
			Host.Build.Text(content, "Title", "Blueprints");
			blueprints.blueprintList = Host.Build.Child<RectTransform>(content, "Blueprints");
			blueprints.blueprintButtonPrototype = Host.Build.Button(blueprints.blueprintList.gameObject, "BlueprintRow", null, string.Empty, () => { });
			blueprints.blueprintButtonPrototype.gameObject.SetActive(false);
			blueprints.details = Host.Build.Text(content, "Details", string.Empty);
			blueprints.message = Host.Build.Text(content, "Message", string.Empty);
			// BlueprintPanel wires these buttons itself.
			blueprints.buildButton = Host.Build.Button(content, "BuildButton", null, "Build", () => { });
			blueprints.deleteButton = Host.Build.Button(content, "DeleteButton", null, "Delete", () => { });
			blueprints.nameInput = Field(content, "BlueprintName");
			blueprints.descriptionInput = Field(content, "BlueprintDescription");
			blueprints.saveButton = Host.Build.Button(content, "SaveButton", null, "Save", () => { });
			blueprints.closeButton = Host.Build.Button(content, "CloseButton", null, "Close", () => { });
			return blueprints;
		}

		private static TMP_InputField Field(GameObject parent, string name)
		{
			TMP_InputField field = Host.Build.Child<TMP_InputField>(parent, name);
			field.textComponent = Host.Build.Child<TextMeshProUGUI>(field.gameObject, "Text");
			return field;
		}

		/// <summary>
		/// Gives the button its attract mark: a "(!)" beside the label, shown while it is in attract mode.
		/// </summary>
		private static UIButton Attracting(UIButton button)
		{
			button.attractIndicator = Host.Build.Text(button.gameObject, "Attract", "(!)").gameObject;
			button.attractIndicator.SetActive(false);
			return button;
		}
	}
}
