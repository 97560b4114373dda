// Stand-in for Unity's UnityEngine.UI.ScrollRect: keeps its content, viewport and vertical scroll position (0 bottom .. 1 top).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content { get; set; }

        public RectTransform viewport { get; set; }

        public float verticalNormalizedPosition { get; set; } = 1f;
    }
}
