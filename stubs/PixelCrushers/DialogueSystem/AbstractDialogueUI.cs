// Stand-in for the Dialogue System's AbstractDialogueUI: the dialogue UI that DialogueManager.UseDialogueUI takes.
// It formats the text and hands lines, responses and the continue button to its Dialogue controls; the player's
// continue (OnContinue) and choice (OnClick with a Response) go back to the conversation runner.
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    public abstract class AbstractDialogueUI : MonoBehaviour
    {
        public abstract AbstractUIRoot UIRoot { get; }
        public abstract AbstractDialogueUIControls Dialogue { get; }
        public abstract AbstractUIQTEControls QTEs { get; }
        public abstract AbstractUIAlertControls Alert { get; }

        bool _open;

        /// <summary>Hides the dialogue controls until a conversation opens the UI.</summary>
        public virtual void Start()
        {
            if (!_open && Dialogue != null) Dialogue.SetActive(false);
        }

        /// <summary>Called when a conversation starts: activates this object and its dialogue controls.</summary>
        public virtual void Open()
        {
            _open = true;
            gameObject.SetActive(true);
            if (Dialogue != null) Dialogue.SetActive(true);
        }

        /// <summary>Called when the conversation ends: hides the dialogue controls.</summary>
        public virtual void Close()
        {
            _open = false;
            if (Dialogue != null) Dialogue.SetActive(false);
        }

        /// <summary>Shows the line, formatted from its entry's DialogueText at this moment.</summary>
        public virtual void ShowSubtitle(Subtitle subtitle)
        {
            subtitle.formattedText = FormattedText.Parse(subtitle.dialogueEntry.DialogueText);
            if (Dialogue != null) Dialogue.ShowSubtitle(subtitle);
        }

        /// <summary>Shows the response menu, each text formatted from its entry at this moment; timeout is unused.</summary>
        public virtual void ShowResponses(Subtitle subtitle, Response[] responses, float timeout)
        {
            foreach (Response response in responses)
            {
                response.formattedText = FormattedText.Parse(response.destinationEntry.ResponseText);
            }
            if (Dialogue != null) Dialogue.ShowResponses(subtitle, responses, this);
        }

        public virtual void ShowContinueButton(Subtitle subtitle)
        {
            if (Dialogue != null) Dialogue.ShowContinueButton();
        }

        public virtual void HideContinueButton(Subtitle subtitle)
        {
            if (Dialogue != null) Dialogue.HideContinueButton();
        }

        /// <summary>The player continues past the line on screen (the continue button).</summary>
        public virtual void OnContinue()
        {
            DialogueManager.OnContinue(this);
        }

        /// <summary>The player chose a response (data is the Response): hides the menu and follows it.</summary>
        public virtual void OnClick(object data)
        {
            Response response = data as Response;
            if (response == null) return;
            if (Dialogue != null) Dialogue.HideResponses();
            DialogueManager.OnResponse(this, response);
        }
    }
}
