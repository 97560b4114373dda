/*
 * Continue button for a dialogue UI. Visible fades the button through CanvasFader and toggles
 * whether it can be clicked. When shown, the button refreshes its localized label and takes
 * selection. A click calls OnContinue on the AbstractDialogueUI found among its parents.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasFader))]
public class DialogueContinueButton : MonoBehaviour
{
    private Button button;
    private CanvasFader fader;
    private PixelCrushers.DialogueSystem.AbstractDialogueUI dialogueUI;
    private TextMeshProUGUI textMesh;

    public bool Visible
    {
        get
        {
            return fader.Visible;
        }
        set
        {
            fader.Visible = value;
            button.interactable = value;
            if (value)
            {
                // The label is rebuilt on every show from the localized GENERAL.CONTINUE text.
                textMesh.text = string.Format("[ {0} . . . ]", LocalizationManager.GetLocalizedText("GENERAL.CONTINUE", true));
                button.Select();
            }
        }
    }

    private void Awake()
    {
        button = GetComponent<Button>();
        fader = GetComponent<CanvasFader>();
        dialogueUI = GetComponentInParent<PixelCrushers.DialogueSystem.AbstractDialogueUI>();
        textMesh = GetComponentInChildren<TextMeshProUGUI>();
        // The child text needs a TranslationDisplayElement, or this line throws; its symbol
        // matches the key used in Visible.
        textMesh.GetComponent<TranslationDisplayElement>().symbol = "GENERAL.CONTINUE";

        if (dialogueUI == null)
        {
            Debug.LogWarning(this + " expected to be under a DialogueUI");
        }
    }

    public void OnClick()
    {
        dialogueUI.OnContinue();
    }
}
