/*
 * Map marker for a player note. It sits at the note's coordinates, shows the note's text, scales
 * with the map, and fades to FADE_ALPHA unless hovered. It is hidden when there is no world, no
 * note, or the note is in a different universe from the player. Its label hides once the scale
 * reaches maxLabelElevation.
 */
using UnityEngine;

public class NoteMapIcon : MonoBehaviour {
    public const float FADE_ALPHA = 0.25f;
    public Renderer visual;

    LogItem _logItem;
    CanvasFader _fader;
    TMPro.TextMeshProUGUI _text;
    bool _isHovered;

    public bool IsHovered {
        get {
            return _isHovered;
        }
        set {
            // Acts only on a change; hovering raises the fader's peak alpha to full, and leaving
            // sets it back to FADE_ALPHA.
            if (_isHovered != value) {
                _isHovered = value;
                if (_isHovered) {
                    Fader.peakAlpha = 1f;
                }
                else {
                    Fader.peakAlpha = FADE_ALPHA;
                }
            }
        }
    }


    public float mapScaling = 0.5f;
    public float maxLabelElevation = 500.0f;
    /// <summary>
    /// The last map scale applied; starting at -1 makes the first visible Update rescale.
    /// </summary>
    float mapElevation = -1.0f;


    public virtual bool IsVisible {
        get {
            if (!Manager<GameWorld>.Exists || GameWorld.PlayerCoordinates == null) {
                return false;
            }
            if (_logItem == null || _logItem.coordinates == null || _logItem.coordinates.universe != GameWorld.PlayerCoordinates.universe) {
                return false;
            }
            return true;
        }
    }

    public LogItem LogItem {
        get {
            return _logItem;
        }
        set {
            // The text is copied at once; later edits arrive through SlowUpdate.
            _logItem = value;
            Text.text = _logItem.text;
        }
    }

    TMPro.TextMeshProUGUI Text {
        get {
            if (_text == null) {
                _text = GetComponentInChildren<TMPro.TextMeshProUGUI>();
            }
            return _text;
        }
    }

    CanvasFader Fader {
        get {
            if (_fader == null) {
                // Passing true includes inactive children, so the fader is found even while
                // hidden.
                _fader = GetComponentInChildren<CanvasFader>(true);
            }
            return _fader;
        }
    }

    void Start () {
        Fader.peakAlpha = FADE_ALPHA;
    }

    protected void Update () {
        if (_logItem == null) {
            return;
        }
        // The position follows the note in every frame, even while the marker is hidden.
        this.transform.position = _logItem.coordinates.MapCoordinates;

        if (IsVisible) {
            if (MapManager.MapScale != mapElevation) {
                float scale = 1 + MapManager.MapScale * mapScaling;
                this.transform.localScale = new Vector3(scale, scale, scale);
                mapElevation = MapManager.MapScale;
            }

            // Compared against the cached map scale; for example, a scale of 4 is below 500, so
            // the label shows.
            if (mapElevation < maxLabelElevation) {
                Fader.Visible = true;
            }
            else {
                Fader.Visible = false;
            }
        }
        else {
            Fader.Visible = false;
        }
    }

    /// <summary>
    /// MapManager calls this in batches; it refreshes the label from the note's current text.
    /// </summary>
    public void SlowUpdate() {
        Text.text = this.LogItem.text;
    }
}
