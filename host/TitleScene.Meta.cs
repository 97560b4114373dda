// The meta menus' content: the options menu's ranges, labels and controls panel (one row per key binding),
// and the names of the load menu's rows.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static partial class TitleScene
	{
		/// <summary>
		/// What the options menu's prefab holds besides its widgets: each widget's caption, the sliders'
		/// ranges (every stored option lies inside them, so showing the menu changes nothing), the value
		/// labels next to their sliders, the dropdowns' captions, and the controls panel.
		/// </summary>
		private static void CompleteOptionsMenu(OptionsMenu menu)
		{
			// The volumes start full; the menu sets the music volume's slider only when the player moves it.
			Range(menu.masterVolumeSlider, "MASTER_VOLUME", "Master volume", 0f, 1f, false, 1f);
			Range(menu.musicVolumeSlider, "MUSIC_VOLUME", "Music volume", 0f, 1f, false, 1f);
			Range(menu.gameVolumeSlider, "GAME_VOLUME", "Game volume", 0f, 1f, false, 1f);
			Range(menu.uiVolumeSlider, "UI_VOLUME", "Interface volume", 0f, 1f, false, 1f);
			Caption(menu.windowed, "WINDOWED", "Windowed");
			Caption(menu.resolutionDropdown, "RESOLUTION", "Resolution");
			Caption(menu.qualityDropdown, "QUALITY", "Quality");
			Range(menu.maxAudioSlider, "MAX_AUDIO", "Sound channels", 4f, 32f, true, 4f);
			menu.maxAudioLabel = Host.Build.Text(menu.maxAudioSlider.gameObject, "Value", string.Empty);
			Range(menu.parallaxSlider, "PARALLAX", "Parallax density", 0f, 2f, false, 0f);
			menu.parallaxLabel = Host.Build.Text(menu.parallaxSlider.gameObject, "Value", string.Empty);
			Caption(menu.controllerDetect, "CONTROLLER", "Detect gamepad");
			Range(menu.cruiseDelaySlider, "CRUISE_DELAY", "Gamepad auto-thrust delay", 0f, 10f, false, 0f);
			// Says what the slider's start value means (the menu sets it only when the slider moves).
			menu.cruiseLabel = Host.Build.Text(menu.cruiseDelaySlider.gameObject, "Value", "Disabled");
			Range(menu.gameZoomSlider, "GAME_ZOOM", "Zoom speed", 0.25f, 4f, false, 0.25f);
			Range(menu.mapZoomSlider, "MAP_ZOOM", "Map zoom speed", 0.25f, 4f, false, 0.25f);
			// The slider holds 1 / the zoom time.
			Range(menu.zoomScaleSlider, "ZOOM_SCALE", "Zoom smoothing", 0.5f, 10f, false, 0.5f);
			Caption(menu.warpAutoSave, "WARP_AUTOSAVE", "Autosave after warp");
			foreach (TMP_Dropdown dropdown in new[] { menu.resolutionDropdown, menu.qualityDropdown })
			{
				dropdown.captionText = Host.Build.Child<TextMeshProUGUI>(dropdown.gameObject, "Value");
			}
			BuildControlsPanel(menu.keyboardPanel.gameObject);
		}

		/// <summary>
		/// The controls panel: its list with the (hidden) row prototype, and the reset button. A row is a
		/// binding's description and comment and its two key buttons, each showing its key.
		/// </summary>
		private static void BuildControlsPanel(GameObject area)
		{
			ControlsPanel controls = area.AddComponent<ControlsPanel>();
			controls.controlList = Host.Build.Child<RectTransform>(area, "Keybinds");
			GameObject row = Host.Build.Child(controls.controlList.gameObject, "KeybindRow", false);
			row.AddComponent<ShownName>();
			controls.keybindProto = row.AddComponent<KeybindUI>();
			controls.keybindProto.description = Host.Build.Text(row, "Description", string.Empty);
			controls.keybindProto.comment = Host.Build.Text(row, "Comment", string.Empty);
			controls.keybindProto.key1 = KeyButton(row, "Key1");
			controls.keybindProto.key2 = KeyButton(row, "Key2");
			Host.Build.Button(area, "ResetButton", "RESET_CONTROLS", "Reset to defaults", controls.Reset);
		}

		/// <summary>
		/// A key button: the button shows its key as its own text (its click is set by KeybindButton).
		/// </summary>
		private static KeybindButton KeyButton(GameObject row, string name)
		{
			GameObject go = Host.Build.Child(row, name);
			go.AddComponent<Button>();
			UIButton button = go.AddComponent<UIButton>();
			button.buttonLabel = go.AddComponent<TextMeshProUGUI>();
			return go.AddComponent<KeybindButton>();
		}

		/// <summary>
		/// The load menu's rows: each is named after its save slot once it shows one.
		/// </summary>
		private static void CompleteLoadMenu(LoadGameSelection row)
		{
			row.gameObject.AddComponent<ShownName>();
		}

		private static void Caption(Component widget, string localizeId, string text)
		{
			Host.Build.Label(widget.gameObject, "Caption", localizeId, text);
		}

		/// <summary>
		/// A slider's caption, range and value as the prefab holds them (every stored option lies in the
		/// range); the handlers hear nothing of it.
		/// </summary>
		private static void Range(Slider slider, string localizeId, string text, float min, float max, bool wholeNumbers, float value)
		{
			Caption(slider, localizeId, text);
			Slider.SliderEvent handlers = slider.onValueChanged;
			slider.onValueChanged = new Slider.SliderEvent();
			slider.maxValue = max;
			slider.minValue = min;
			slider.wholeNumbers = wholeNumbers;
			slider.value = value;
			slider.onValueChanged = handlers;
		}
	}

	/// <summary>
	/// Stands in for the player's eye on a list of rows made from one prototype (all alike by name):
	/// names each row after what it shows, a key binding row after its action (e.g. FORWARD), a save
	/// row after its slot (e.g. QUICKSAVE_1700000000), so the host's commands can reach it. The name
	/// is set in the frame after the row gets its data.
	/// </summary>
	public class ShownName : MonoBehaviour
	{
		private void LateUpdate()
		{
			KeybindUI keybind = GetComponent<KeybindUI>();
			LoadGameSelection save = GetComponent<LoadGameSelection>();
			if (keybind != null && keybind.InputEntry != null)
			{
				name = keybind.InputEntry.action.ToString();
			}
			else if (save != null && save.SaveMeta != null)
			{
				name = save.SaveMeta.slotId;
			}
		}
	}
}
