// Stand-in for the Dialogue System's UI control bases: the parts of a dialogue UI (dialogue panel, alerts, QTEs)
// and its root. A game's dialogue controls derive from AbstractDialogueUIControls and show what the UI hands them.
using System;

namespace PixelCrushers.DialogueSystem
{
    [Serializable]
    public abstract class AbstractUIControls
    {
        public abstract void SetActive(bool value);
    }

    [Serializable]
    public abstract class AbstractDialogueUIControls : AbstractUIControls
    {
        /// <summary>Show the line (subtitle.formattedText.text, spoken by subtitle.speakerInfo).</summary>
        public abstract void ShowSubtitle(Subtitle subtitle);

        /// <summary>Show one choice per response (formattedText.text); choosing one calls ui.OnClick(response).</summary>
        public abstract void ShowResponses(Subtitle subtitle, Response[] responses, AbstractDialogueUI ui);

        public abstract void HideResponses();

        /// <summary>Show the continue button, whose click calls the UI's OnContinue().</summary>
        public abstract void ShowContinueButton();

        public abstract void HideContinueButton();
    }

    [Serializable]
    public abstract class AbstractUIAlertControls : AbstractUIControls
    {
        public abstract bool IsVisible { get; }

        public abstract void SetMessage(string message, float duration);
    }

    [Serializable]
    public abstract class AbstractUIQTEControls : AbstractUIControls
    {
    }

    [Serializable]
    public abstract class AbstractUIRoot
    {
    }

    [Serializable]
    public class UnityUIRoot : AbstractUIRoot
    {
    }
}
