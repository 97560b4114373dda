/*
 * A selection marker that follows the chosen map icon's position and scale each frame and stays
 * active only while a selection is set.
 */
using UnityEngine;

public class NexusSelection : MonoBehaviour {
    MapIcon _selection;

    /// <summary>
    /// Write-only; null deactivates the marker, which also stops its Update.
    /// </summary>
    public MapIcon Selection {
        set {
            _selection = value;
            if (_selection != null) {
                gameObject.SetActive(true);
            }
            else {
                gameObject.SetActive(false);
            }
        }
    }

    void Update () {
        if (_selection != null) {
            transform.position = _selection.transform.position;
            transform.localScale = _selection.transform.localScale;
        }
    }
}
