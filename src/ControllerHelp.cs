/*
 * Shows a help message on a canvas fader only while the current input device is a gamepad. SetHelp
 * stores the text and restarts the countdown, Update shows or hides the fader every frame, and
 * once the countdown passes the display duration the message is dropped, which hides the fader on
 * the next frame.
 */
using TMPro;
using UnityEngine;

public class ControllerHelp : MonoBehaviour
{
    public TextMeshProUGUI text;

    [System.NonSerialized]
    private string _helpText;

    private CanvasFader _fader;

    private float timer;
    private float displayDuration;

    public void SetHelp(string message)
    {
        _helpText = message;
        text.text = message;
        timer = 0;
        // the amount of time that the text is displayed is length-based
        displayDuration = 6f + message.Length * 0.12f;
        if (InputController.InputType == InputController.InputDevice.Gamepad)
        {
            _fader.Visible = true;
        }
    }

    public string CurrentHelp()
    {
        return _helpText;
    }

    public void ClearHelp()
    {
        _helpText = null;
        _fader.Visible = false;
    }

    private void Awake()
    {
        _fader = GetComponent<CanvasFader>();
    }

    private void Update()
    {
        if (InputController.InputType == InputController.InputDevice.Gamepad && _helpText != null)
        {
            _fader.Visible = true;
        }
        else
        {
            _fader.Visible = false;
        }

        if (_helpText != null)
        {
            // Unscaled time keeps the countdown running while the time scale is slowed or zero.
            timer += Time.unscaledDeltaTime;
            if (timer > displayDuration)
            {  
                _helpText = null;
            }
        }
    }
}
