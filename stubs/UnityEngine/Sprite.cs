// Stand-in for Unity's UnityEngine.Sprite: a blank placeholder image.
namespace UnityEngine
{
    public class Sprite : Object
    {
        /// <summary>host API: a blank sprite over a blank 1x1 texture.</summary>
        public Sprite() : this(new Texture2D(1, 1)) { }

        /// <summary>host API: a sprite showing the given texture.</summary>
        public Sprite(Texture2D texture)
        {
            this.texture = texture;
        }

        public Texture2D texture { get; }
    }
}
