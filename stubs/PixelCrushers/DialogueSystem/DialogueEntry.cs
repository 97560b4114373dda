// Stand-in for the Dialogue System's DialogueEntry: one line of a conversation, with its Lua condition and script
// and its links to the entries that may follow.
using System.Collections.Generic;

namespace PixelCrushers.DialogueSystem
{
    public class DialogueEntry
    {
        public int id;
        public int conversationID;

        /// <summary>host API: who says it (an id in DialogueDatabase.actors); a player actor's entries are responses.</summary>
        public int actorID;

        /// <summary>host API: Lua expression; the entry can follow only while it is true (empty: always).</summary>
        public string conditionsString = string.Empty;

        /// <summary>host API: Lua code run when the conversation reaches the entry.</summary>
        public string userScript = string.Empty;

        /// <summary>host API: ids of the entries (same conversation) that may follow, in order of preference.</summary>
        public List<int> links = new List<int>();

        // Text written through DialogueText while a language is set (DialogueManager.SetLanguage), per language.
        readonly Dictionary<string, string> _translations = new Dictionary<string, string>();

        /// <summary>host API: entry with its text; set menuText for a response whose button differs from its line.</summary>
        public DialogueEntry(int id, int actorID, string dialogueText, string menuText = "", string conditionsString = "", string userScript = "", params int[] links)
        {
            this.id = id;
            this.actorID = actorID;
            DefaultDialogueText = dialogueText ?? string.Empty;
            MenuText = menuText ?? string.Empty;
            this.conditionsString = conditionsString ?? string.Empty;
            this.userScript = userScript ?? string.Empty;
            this.links.AddRange(links);
        }

        /// <summary>The line as written in the database (setting it is host API).</summary>
        public string DefaultDialogueText { get; set; }

        /// <summary>The text of the response button (empty: the line itself); setting it is host API.</summary>
        public string MenuText { get; set; }

        /// <summary>
        /// The line in the current language: what was set for it, else the default text. Setting it while a
        /// language is set stores a translation for that language (an empty one falls back to the default).
        /// </summary>
        public string DialogueText
        {
            get { return Translation ?? DefaultDialogueText; }
            set
            {
                if (string.IsNullOrEmpty(DialogueManager.Language)) DefaultDialogueText = value;
                else _translations[DialogueManager.Language] = value;
            }
        }

        /// <summary>The button text: a translation set through DialogueText, else MenuText, else the line.</summary>
        internal string ResponseText
        {
            get { return Translation ?? (string.IsNullOrEmpty(MenuText) ? DefaultDialogueText : MenuText); }
        }

        string Translation
        {
            get
            {
                string text;
                if (DialogueManager.Language != null && _translations.TryGetValue(DialogueManager.Language, out text) && !string.IsNullOrEmpty(text))
                    return text;
                return null;
            }
        }
    }
}
