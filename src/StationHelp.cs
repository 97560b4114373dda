/*
 * Shows a fading help panel with a crew portrait, name and text. The continue button appears only
 * when a callback is given, and clicking it runs the callback, then hides the button and the
 * panel.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class StationHelp : MonoBehaviour {
    public Image crewImage;

    public TextMeshProUGUI crewNameText;

    public TextMeshProUGUI helpText;

    public Button continueButton;

    private CanvasFader _fader;

    private CanvasFader Fader {
        get {
            if (_fader == null) {
                _fader = GetComponent<CanvasFader>();
            }
            return _fader;
        }
    }

    public void ShowHelp(string content, Sprite crewSprite, string crewName, UnityAction onContinue = null) {
        Fader.Visible = true;
        helpText.text = content;
        crewImage.sprite = crewSprite;
        crewNameText.text = crewName;
        // Clearing first stops callbacks from earlier calls from firing again. The caller's
        // callback is added before the hiding handler, so it runs first.
        continueButton.onClick.RemoveAllListeners();
        if (onContinue != null) {
            continueButton.onClick.AddListener(onContinue);
            continueButton.onClick.AddListener(ContinueClicked);
            continueButton.gameObject.SetActive(value: true);
        } else {
            continueButton.gameObject.SetActive(value: false);
        }
    }

    public void Hide() {
        Fader.Visible = false;
    }

    private void ContinueClicked() {
        continueButton.gameObject.SetActive(value: false);
        Hide();
    }
}
