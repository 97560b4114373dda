/*
 * A marker that tracks an objective icon's position and destroys itself once the objective is
 * gone.
 */
using UnityEngine;

public class ObjectiveIndicator : MonoBehaviour {
    public float mapScaling = 0.0f;
    public MapIcon objective;

    private float mapElevation = -1.0f;

    void Update () {
        if (objective == null) {
            Destroy(gameObject);
        }
        else {
            transform.position = objective.transform.position;
        }
        // With the default mapScaling of 0, the size stays 1 at any map scale; this step still
        // runs in the frame the marker asks to be destroyed.
        if (MapManager.MapScale != mapElevation) {
            float scale = 1 + MapManager.MapScale * mapScaling;
            transform.localScale = new Vector3(scale, scale, scale);
            mapElevation = MapManager.MapScale;
        }
    }
}
