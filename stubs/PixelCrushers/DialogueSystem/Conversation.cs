// Stand-in for the Dialogue System's Conversation: a title and dialogue entries; entry 0 is START.
using System.Collections.Generic;

namespace PixelCrushers.DialogueSystem
{
    public class Conversation
    {
        public int id;

        public string Title { get; set; }

        /// <summary>host API: the entries; the one with id 0 is the START entry the runner begins at.</summary>
        public List<DialogueEntry> dialogueEntries = new List<DialogueEntry>();

        /// <summary>host API</summary>
        public Conversation(int id, string title)
        {
            this.id = id;
            Title = title;
        }

        /// <summary>host API: adds the entry, marking it as this conversation's; returns this for chaining.</summary>
        public Conversation Add(DialogueEntry entry)
        {
            entry.conversationID = id;
            dialogueEntries.Add(entry);
            return this;
        }

        internal DialogueEntry GetDialogueEntry(int entryID)
        {
            return dialogueEntries.Find(e => e.id == entryID);
        }
    }
}
