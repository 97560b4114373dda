// Stand-in for the Dialogue System's CharacterInfo: an actor of the database (the speaker of a subtitle).
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    public class CharacterInfo
    {
        /// <summary>host API</summary>
        public int id;

        public string Name { get; set; }

        /// <summary>host API: the player's entries are offered as responses instead of spoken.</summary>
        public bool isPlayer;

        /// <summary>host API</summary>
        public Texture2D portrait;

        /// <summary>host API</summary>
        public CharacterInfo(int id, string name, bool isPlayer = false, Texture2D portrait = null)
        {
            this.id = id;
            Name = name;
            this.isPlayer = isPlayer;
            this.portrait = portrait;
        }
    }
}
