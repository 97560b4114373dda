// The game scene's story part: the map's objective marker and the ship info window (mission log, ship status).
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static partial class GameScene
	{
		/// <summary>
		/// The missions' objective hints, the map's objective indicator prefab, and the ship info
		/// window's areas: the mission log (rows, details, filter toggles, search) and the ship status,
		/// with the buttons between them.
		/// </summary>
		private static void Story(GameObject root, MapManager map)
		{
			// The manager gets its own copy of the objective hints, so later changes to its list
			// do not touch Content's collection.
			root.transform.Find("MissionManager").GetComponent<MissionManager>().objectiveHints = new List<ObjectiveHint>(Content.ObjectiveHints);
			GameObject indicator = Host.Build.Prefab("ObjectiveIndicator");
			map.objectiveIndicator = indicator.AddComponent<ObjectiveIndicator>();
			// The indicator's visual is a child holding a Renderer, not the prefab root itself.
			Host.Build.Child<Renderer>(indicator, "Visual");
			Host.Build.Finish(indicator, false);

			GameUIManager ui = root.GetComponentInChildren<GameUIManager>(true);
			// The indexer overwrites any entry already held for the first officer.
			ui.crewInfo[Crew.FIRST_OFFICER] = new CrewInfo { portraitPath = Content.FIRST_OFFICER_PORTRAIT };
			ShipInfo info = ui.shipInfoPanel;
			// The title, both areas and all the buttons go under the dialogue's canvas group
			// object.
			GameObject content = info.GetComponent<ModalDialogue>().canvasGroup.gameObject;
			info.title = Host.Build.Text(content, "Title", string.Empty);
			info.missionLog = MissionLog(content);
			// The area is built first, so its nav button can be set on it; clicking the button
			// calls info.MissionLog.
			info.missionLog.navButton = Host.Build.Button(content, "MissionLogButton", null, "Mission Log", info.MissionLog);
			info.shipStatus = Host.Build.Child<ShipStatusPanel>(content, "ShipStatus", typeof(Animator));
			// Like the mission log, the ship status starts inactive until its button opens it.
			info.shipStatus.gameObject.SetActive(false);
			info.shipStatus.shipStats = Host.Build.Child<ShipStatDisplay>(info.shipStatus.gameObject, "ShipStats");
			info.shipStatus.shipStats.stats = Host.Build.Text(info.shipStatus.shipStats.gameObject, "Stats", string.Empty);
			info.shipStatus.navButton = Host.Build.Button(content, "ShipStatusButton", null, "Ship Status", info.ShipStatus);
			Host.Build.Button(content, "OptionsButton", null, "Options", info.Options);
			Host.Build.Button(content, "CloseButton", null, "Close", info.Close);
		}

		/// <summary>
		/// The mission log area (inactive until opened): the container with the row prototype and the
		/// details view, the type toggles (all on) and the search field.
		/// </summary>
		private static MissionLogPanel MissionLog(GameObject content)
		{
			MissionLogPanel log = Host.Build.Child<MissionLogPanel>(content, "MissionLog", typeof(Animator));
			log.gameObject.SetActive(false);
			log.title = "Mission Log";
			log.logContainer = Host.Build.Child<RectTransform>(log.gameObject, "Entries");
			log.logScrollRect = Host.Build.Child<ScrollRect>(log.gameObject, "Scroll");
			// Pointing the scroll rect at the entries container makes the rows and details scroll
			// together.
			log.logScrollRect.content = log.logContainer;

			// A single entry row built under the container; its click calls the row's own
			// OnSelect.
			MissionSummaryButton row = Host.Build.Child<MissionSummaryButton>(log.logContainer.gameObject, "Entry", typeof(RectTransform), typeof(Button), typeof(UIButton));
			row.title = Host.Build.Text(row.gameObject, "Title", string.Empty);
			row.date = Host.Build.Text(row.gameObject, "Date", string.Empty);
			row.icon = Host.Build.Child<Image>(row.gameObject, "Icon");
			row.GetComponent<Button>().onClick.AddPersistentListener(row.OnSelect);
			// The details view sits in the same container as the rows.
			MissionDetails details = Host.Build.Child<MissionDetails>(log.logContainer.gameObject, "Details", typeof(RectTransform));
			details.details = Host.Build.Text(details.gameObject, "Text", string.Empty);
			details.image = Host.Build.Child<Image>(details.gameObject, "Image");

			GameObject filters = Host.Build.Child(log.gameObject, "Filters");
			// Seven toggles are built, each starting on, so at first the log shows every type.
			log.allToggle = Filter(log, filters, "AllToggle");
			log.importantToggle = Filter(log, filters, "ImportantToggle");
			log.completeToggle = Filter(log, filters, "CompleteToggle");
			log.commToggle = Filter(log, filters, "CommToggle");
			log.surveyToggle = Filter(log, filters, "SurveyToggle");
			log.crewToggle = Filter(log, filters, "CrewToggle");
			log.noteToggle = Filter(log, filters, "NoteToggle");
			// Gathered after all seven exist, including inactive ones, so the list holds every
			// toggle built above.
			log.allToggles = new List<Toggle>(filters.GetComponentsInChildren<Toggle>(true));
			log.searchField = Host.Build.Child<TMP_InputField>(log.gameObject, "SearchField");
			log.searchField.textComponent = Host.Build.Child<TextMeshProUGUI>(log.searchField.gameObject, "Text");
			// Any change to the search text reruns the filter; the new text itself is not passed
			// on.
			log.searchField.onValueChanged.AddListener(text => log.UpdateFilter());
			return log;
		}

		private static Toggle Filter(MissionLogPanel log, GameObject filters, string name)
		{
			Toggle toggle = Host.Build.Child<Toggle>(filters, name);
			// Set before the listener is added, so building does not call ToggleChanged.
			toggle.isOn = true;
			// The lambda hands over the toggle that changed and ignores its new value.
			toggle.onValueChanged.AddListener(on => log.ToggleChanged(toggle));
			return toggle;
		}
	}
}
