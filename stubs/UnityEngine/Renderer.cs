// Stand-in for Unity's UnityEngine.Renderer: keeps its material and enabled flag; draws nothing.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material _material;

        public bool enabled { get; set; } = true;

        /// <summary>
        /// The material shared with other renderers (a blank one if none was given).
        /// </summary>
        public Material sharedMaterial
        {
            get
            {
                if (_material == null)
                {
                    _material = new Material();
                }
                return _material;
            }
            set { _material = value; }
        }

        /// <summary>
        /// This renderer's own material: the first read replaces the shared material with a copy that belongs
        /// to this renderer, as Unity does, so changing it leaves other renderers alone.
        /// </summary>
        public Material material
        {
            get
            {
                Material shared = sharedMaterial;
                if (shared.owner != this)
                {
                    _material = new Material(shared) { owner = this };
                }
                return _material;
            }
            set { _material = value; }
        }
    }
}
