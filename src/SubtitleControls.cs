using System;
using TMPro;
using UnityEngine;

/// <summary>
/// The speaker's part of a dialogue panel: the teletype that types out the line, and the continue
/// button (a DialogueContinueButton) that moves the conversation on.
/// </summary>
[Serializable]
public class SubtitleControls
{
    [Tooltip("Text object with a Teletype that types the line out")]
    public GameObject teletype;
    [Tooltip("Button object with a DialogueContinueButton")]
    public GameObject continueButton;

    /// <summary>
    /// Types the line out on the teletype; without a Teletype the text shows at once.
    /// </summary>
    public void ShowText(string text)
    {
        Teletype typer = teletype.GetComponent<Teletype>();
        if (typer != null)
        {
            typer.Text = text;
        }
        else
        {
            teletype.GetComponent<TextMeshProUGUI>().text = text;
        }
    }

    public void ShowContinueButton()
    {
        SetContinueVisible(true);
    }

    public void HideContinueButton()
    {
        SetContinueVisible(false);
    }

    private void SetContinueVisible(bool visible)
    {
        DialogueContinueButton button = continueButton.GetComponent<DialogueContinueButton>();
        if (button != null)
        {
            button.Visible = visible;
        }
        else
        {
            continueButton.SetActive(visible);
        }
    }
}
