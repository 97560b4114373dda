// Stand-in for Unity's UnityEngine.TextureFormat: the pixel formats a Texture2D is made with.
namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4
    }
}
