// Stand-in for the Dialogue System's DatabaseManager: the master database, which merges the databases added to it.
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    public class DatabaseManager
    {
        DialogueDatabase _master;

        /// <summary>The actors and conversations of every database added since the last Clear.</summary>
        internal DialogueDatabase MasterDatabase
        {
            get
            {
                if (_master == null) _master = ScriptableObject.CreateInstance<DialogueDatabase>();
                return _master;
            }
        }

        public void Add(DialogueDatabase database)
        {
            if (database == null) return;
            MasterDatabase.actors.AddRange(database.actors);
            MasterDatabase.conversations.AddRange(database.conversations);
        }

        public void Clear()
        {
            MasterDatabase.actors.Clear();
            MasterDatabase.conversations.Clear();
        }
    }
}
