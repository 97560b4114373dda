// Stand-in for the Dialogue System's Subtitle: a line that the dialogue UI shows, with its speaker.
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    public class Subtitle
    {
        public CharacterInfo speakerInfo;
        public DialogueEntry dialogueEntry;
        public FormattedText formattedText;

        internal Subtitle(CharacterInfo speakerInfo, DialogueEntry dialogueEntry)
        {
            this.speakerInfo = speakerInfo;
            this.dialogueEntry = dialogueEntry;
        }

        public Texture2D GetSpeakerPortrait()
        {
            return speakerInfo != null ? speakerInfo.portrait : null;
        }
    }
}
