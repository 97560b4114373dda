/*
 * A floating tooltip for the map icon under the mouse. MapManager sets Target each frame in map
 * mode, which copies the icon's text and image and fades the canvas in. Update scales the tip with
 * the shared map scale.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapTip : MonoBehaviour {
    public TMPro.TextMeshProUGUI text;
    public Image image;

    MapIcon _target;
    CanvasFader _fader;

    public float mapScaling = 0.5f;
    /// <summary>
    /// The last map scale applied; starting at -1 makes the first Update treat the scale as
    /// changed.
    /// </summary>
    float mapElevation = -1.0f;

    public MapIcon Target {
        get {
            return _target;
        }
        // For null, or for an icon without tip data, the tip fades out in place; the image is
        // hidden when the tip data has none.
        set {
            _target = value;
            if (_target != null && _target.MapTipData != null) {
                transform.position = _target.transform.position;
                text.text = _target.MapTipData.text;
                if (_target.MapTipData.image != null) {
                    image.gameObject.SetActive(true);
                    image.sprite = _target.MapTipData.image;
                }
                else {
                    image.gameObject.SetActive(false);
                }
                _fader.Visible = true;
            }
            else {
                _fader.Visible = false;
            }
        }
    }

    void Awake () {
        _fader = GetComponentInChildren<CanvasFader>();
    }

    void Update () {
        // Rescales only when the map scale changes; for example, scale 4 with mapScaling 0.5 gives
        // a size of 3.
        if (MapManager.MapScale != mapElevation) {
            float scale = 1 + MapManager.MapScale * mapScaling;
            transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(scale, scale, scale), 0.01f);
            transform.localScale = new Vector3(scale, scale, scale);
            mapElevation = MapManager.MapScale;
        }
    }

}
