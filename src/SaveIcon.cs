using UnityEngine;

/// <summary>
/// HUD mark that shows for a few seconds after each save, then fades out through the CanvasFader on
/// this object.
/// </summary>
[RequireComponent(typeof(CanvasFader))]
public class SaveIcon : MonoBehaviour
{
    [Tooltip("Seconds of real time the icon stays up after a save")]
    public float showTime = 2f;

    private CanvasFader _fader;
    private float _timer;

    private CanvasFader Fader
    {
        get
        {
            if (_fader == null)
            {
                _fader = GetComponent<CanvasFader>();
            }
            return _fader;
        }
    }

    public void GameSaved()
    {
        _timer = showTime;
        Fader.Visible = true;
    }

    void Update()
    {
        if (_timer > 0)
        {
            // Unscaled, so the icon also goes away when the save happened while paused.
            _timer = Mathf.MoveTowards(_timer, 0, Time.unscaledDeltaTime);
        }

        if (_timer <= 0)
        {
            Fader.Visible = false;
        }
    }
}
