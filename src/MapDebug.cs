/*
 * Moves its object each frame to the map cursor on the y = 0 plane.
 */
using UnityEngine;

public class MapDebug : MonoBehaviour
{
	private void Update()
	{
		transform.position = new Vector3 (MapManager.MapCursorCoordinates.x, 0f, MapManager.MapCursorCoordinates.y);
	}
}
