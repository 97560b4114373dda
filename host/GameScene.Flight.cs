// The game scene's flight part: the map's player icon and cursor coordinates, the hop stats, the taskbar's
// buttons and the tooltip.
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
	public static partial class GameScene
	{
		/// <summary>
		/// The map's player ship icon, icon layer and cursor coordinates (on the map canvas, sized as
		/// the screen so the map camera's aspect holds), the teams' hop stats, the taskbar's map and
		/// ship info buttons, and the tooltip display.
		/// </summary>
		private static void Flight(GameObject root, MapManager map, TeamManager teams)
		{
			map.playerShipIcon = Content.PlayerShipIcon;
			map.mapMask = LayerMask.GetMask("Map");
			map.logMapIconPrefab.gameObject.layer = Content.MAP_LAYER;
			map.logMapIconPrefab.visual.gameObject.layer = Content.MAP_LAYER;
			map.logMapIconPrefab.visual.gameObject.AddComponent<SphereCollider>().radius = 0.005f;
			teams.defaultStats.AddRange(Content.HopperStats());

			GameUIManager ui = root.GetComponentInChildren<GameUIManager>(true);
			ui.mapCanvas.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
			MapCursorCoordinates coordinates = Host.Build.Child<MapCursorCoordinates>(ui.mapCanvas.gameObject, "MapCursorCoordinates",
				typeof(CanvasGroup), typeof(CanvasFader), typeof(TextMeshProUGUI));
			// Its own Update shows and hides it, so its fader must not switch the object off.
			coordinates.GetComponent<CanvasFader>().startVisible = false;
			coordinates.GetComponent<CanvasFader>().disableOnFade = false;

			TaskButton(ui.taskbar, "MapButton", "Map", ui.taskbar.MapToggle);
			TaskButton(ui.taskbar, "ShipInfoButton", "Ship Info", ui.shipInfoPanel.Open);

			TooltipManager tooltips = root.GetComponentInChildren<TooltipManager>(true);
			tooltips.tooltipDisplay = Host.Build.Child<TooltipDisplay>(tooltips.gameObject, "Tooltip", typeof(CanvasGroup), typeof(CanvasFader));
			tooltips.tooltipDisplay.GetComponent<CanvasFader>().startVisible = false;
			tooltips.tooltipDisplay.textmesh = Host.Build.Text(tooltips.tooltipDisplay.gameObject, "Text", string.Empty);
		}

		/// <summary>
		/// A taskbar button: its click runs the action (TaskButton wires its button to clickAction).
		/// </summary>
		private static void TaskButton(Taskbar taskbar, string name, string label, UnityAction action)
		{
			TaskButton button = Host.Build.Child<TaskButton>(taskbar.gameObject, name, typeof(RectTransform), typeof(Button));
			button.clickAction = new UnityEvent();
			button.clickAction.AddListener(action);
			Host.Build.Text(button.gameObject, "Label", label);
		}
	}
}
