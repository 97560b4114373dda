// Stand-in for Unity's UnityEngine.RenderTexture: a blank render target with a size.
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        /// <summary>The render target that Texture2D.ReadPixels reads from.</summary>
        public static RenderTexture active { get; set; }

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }
}
