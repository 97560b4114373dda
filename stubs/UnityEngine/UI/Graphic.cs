// Stand-in for Unity's UnityEngine.UI.Graphic and MaskableGraphic: the base of the drawn widgets; keeps color and material, draws nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        private Color _color = Color.white;
        private Material _material;

        public virtual Color color
        {
            get { return _color; }
            set { _color = value; }
        }

        /// <summary>The material set on it, else a default one of its own (Unity gives the shared canvas default).</summary>
        public virtual Material material
        {
            get { return _material ?? (_material = new Material(Shader.Find("UI/Default"))); }
            set { _material = value; }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
