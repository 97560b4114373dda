// Stand-in for Unity's UnityEngine.TrailRenderer: keeps its trail time; draws nothing.
namespace UnityEngine
{
    public class TrailRenderer : Renderer
    {
        /// <summary>How long the trail lasts, in seconds (Unity's default: 5).</summary>
        public float time { get; set; } = 5f;

        /// <summary>Removes the trail drawn so far (there is none to remove).</summary>
        public void Clear() { }
    }
}
