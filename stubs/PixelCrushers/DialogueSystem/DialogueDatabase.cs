// Stand-in for the Dialogue System's DialogueDatabase: actors and conversations, built by code (host API fields).
using System.Collections.Generic;
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    public class DialogueDatabase : ScriptableObject
    {
        /// <summary>host API: the speakers; an entry's actorID names one of them.</summary>
        public List<CharacterInfo> actors = new List<CharacterInfo>();

        /// <summary>host API: the conversations.</summary>
        public List<Conversation> conversations = new List<Conversation>();

        public Conversation GetConversation(int conversationID)
        {
            return conversations.Find(c => c.id == conversationID);
        }

        public Conversation GetConversation(string conversationTitle)
        {
            return conversations.Find(c => c.Title == conversationTitle);
        }

        internal CharacterInfo GetActor(int id)
        {
            return actors.Find(a => a.id == id);
        }
    }
}
