/*
 * While map mode is on, fades in a label showing the map cursor's coordinates and its distance
 * from the player; outside map mode it fades the label out.
 */
using UnityEngine;
using TMPro;

public class MapCursorCoordinates : MonoBehaviour
{
	private TextMeshProUGUI textMesh;
	private CanvasFader _fader;

	private CanvasFader Fader {
		get {
			if (_fader == null) {
				_fader = GetComponent<CanvasFader> ();
			}

			return _fader;
		}
	}

	private void Awake()
	{
		textMesh = GetComponent<TextMeshProUGUI> ();
	}

	private void Update()
	{
		if (MapManager.IsMapMode) {
			Fader.Visible = true;
			Vector2 cursorCoord = MapManager.MapCursorCoordinates;
			// The cursor is placed on the y = 0 plane before measuring.
			float distance = Vector3.Distance (new Vector3 (cursorCoord.x, 0f, cursorCoord.y), GameWorld.PlayerCoordinates.MapCoordinates) * SuperCoordinates.SECTOR_SIZE; // Unity units to AUs
			// Each number has two decimals and at least one integer digit, so 0.5 shows as 0.50.
			textMesh.text = string.Format(
				"{0}: <mspace=2.2em>{1:#0.00} x {2:#0.00}</mspace>\n<mspace=2.2em>{3:#0.00}</mspace> {4}",
				LocalizationManager.GetLocalizedText("GENERAL.MAP_COORDINATES"),
				cursorCoord.x,
				cursorCoord.y,
				distance,
				LocalizationManager.GetLocalizedText("GENERAL.ASTRAL_UNITS"));
		} else {
			Fader.Visible = false;
		}
	}
}
