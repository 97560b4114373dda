// Stand-in for Unity's UnityEngine.UI.Image: keeps its sprite and fill amount.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        private float _fillAmount = 1f;

        public Sprite sprite { get; set; }

        /// <summary>Clamped to 0..1, as in Unity.</summary>
        public float fillAmount
        {
            get { return _fillAmount; }
            set { _fillAmount = System.Math.Clamp(value, 0f, 1f); }
        }
    }
}
