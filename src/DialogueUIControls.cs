using System;
using System.Collections.Generic;
using PixelCrushers.DialogueSystem;
using UnityEngine;

/// <summary>
/// The dialogue controls of the dialogue and survey panels: the speaker's line with its continue
/// button, and the player's response menu, one button per response.
/// </summary>
[Serializable]
public class DialogueUIControls : AbstractDialogueUIControls
{
    [Tooltip("The dialogue area, shown while a conversation is open")]
    public GameObject panel;
    public SubtitleControls npcSubtitles;
    [Tooltip("Container of the response buttons")]
    public RectTransform responseMenu;
    [Tooltip("Inactive button copied once per response")]
    public UIButton responseButtonPrototype;

    [NonSerialized]
    private List<UIButton> _responseButtons = new List<UIButton>();

    public override void SetActive(bool value)
    {
        panel.SetActive(value);
        if (!value)
        {
            HideResponses();
        }
    }

    public override void ShowSubtitle(Subtitle subtitle)
    {
        npcSubtitles.ShowText(subtitle.formattedText.text);
    }

    /// <summary>
    /// One button per response, labelled with its text; clicking it answers through the dialogue UI.
    /// </summary>
    public override void ShowResponses(Subtitle subtitle, Response[] responses, AbstractDialogueUI ui)
    {
        HideResponses();
        responseMenu.gameObject.SetActive(true);
        foreach (Response response in responses)
        {
            UIButton button = UnityEngine.Object.Instantiate(responseButtonPrototype, responseMenu, false);
            button.gameObject.SetActive(true);
            button.buttonLabel.text = response.formattedText.text;
            Response chosen = response;
            button.Button.onClick.AddListener(() => ui.OnClick(chosen));
            _responseButtons.Add(button);
        }

        // A gamepad needs a selected button to answer with.
        if (_responseButtons.Count > 0)
        {
            _responseButtons[0].Button.Select();
        }
    }

    public override void HideResponses()
    {
        if (_responseButtons == null)
        {
            _responseButtons = new List<UIButton>();
        }
        foreach (UIButton button in _responseButtons)
        {
            if (button != null)
            {
                button.gameObject.SetActive(false);
                UnityEngine.Object.Destroy(button.gameObject);
            }
        }
        _responseButtons.Clear();
        responseMenu.gameObject.SetActive(false);
    }

    public override void ShowContinueButton()
    {
        npcSubtitles.ShowContinueButton();
    }

    public override void HideContinueButton()
    {
        npcSubtitles.HideContinueButton();
    }
}
