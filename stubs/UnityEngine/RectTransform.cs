// Stand-in for Unity's UnityEngine.RectTransform: the Transform of a UI element, with a size; anchoredPosition
// is the local x and y (as if the anchors met at the parent's pivot).
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        /// <summary>host API: the element's width and height (Unity's default for a new element: 100x100).</summary>
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        public Vector2 anchoredPosition
        {
            get
            {
                Vector3 p = localPosition;
                return new Vector2(p.x, p.y);
            }
            set
            {
                Vector3 p = localPosition;
                localPosition = new Vector3(value.x, value.y, p.z);
            }
        }

        /// <summary>The element's rectangle in its own space, centred on its pivot.</summary>
        public Rect rect => new Rect(-sizeDelta.x * 0.5f, -sizeDelta.y * 0.5f, sizeDelta.x, sizeDelta.y);
    }
}
