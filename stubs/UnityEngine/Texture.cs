// Stand-in for Unity's UnityEngine.Texture: a blank image with a size and a wrap mode.
namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public TextureWrapMode wrapMode { get; set; }
    }
}
