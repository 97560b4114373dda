// Stand-in for Unity's UnityEngine.EventSystems.EventSystem: the enabled event system is `current` and keeps the selected object.
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> _eventSystems = new List<EventSystem>();

        private GameObject _currentSelected;
        private List<GameObject> _hovered = new List<GameObject>();

        /// <summary>The first enabled event system, or null when the scene has none.</summary>
        public static EventSystem current
        {
            get
            {
                _eventSystems.RemoveAll(e => e == null);
                return _eventSystems.Count > 0 ? _eventSystems[0] : null;
            }
        }

        public GameObject currentSelectedGameObject
        {
            get { return _currentSelected; }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            _currentSelected = selected;
        }

        /// <summary>
        /// The pointer, as the input module moves it each frame: the UI graphic under the mouse (the last in hierarchy
        /// order whose RectTransform, its position taken in screen pixels, holds the mouse) and its parents get
        /// OnPointerEnter; those the pointer left get OnPointerExit first.
        /// </summary>
        private void Update()
        {
            if (current != this)
            {
                return;
            }
            GameObject hit = null;
            foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
            {
                hit = Hit(root.transform, Input.mousePosition) ?? hit;
            }
            var under = new List<GameObject>();
            for (Transform t = hit == null ? null : hit.transform; t != null; t = t.parent)
            {
                under.Add(t.gameObject);
            }
            var eventData = new PointerEventData(this);
            foreach (GameObject left in _hovered)
            {
                if (left != null && !under.Contains(left))
                {
                    foreach (IPointerExitHandler handler in Handlers<IPointerExitHandler>(left))
                    {
                        handler.OnPointerExit(eventData);
                    }
                }
            }
            foreach (GameObject entered in under)
            {
                if (!_hovered.Contains(entered))
                {
                    foreach (IPointerEnterHandler handler in Handlers<IPointerEnterHandler>(entered))
                    {
                        handler.OnPointerEnter(eventData);
                    }
                }
            }
            _hovered = under;
        }

        /// <summary>The last active object with an enabled graphic in this tree whose rectangle holds the point, or null.</summary>
        private static GameObject Hit(Transform t, Vector3 point)
        {
            if (!t.gameObject.activeInHierarchy)
            {
                return null;
            }
            GameObject hit = null;
            UI.Graphic graphic = t.GetComponent<UI.Graphic>();
            if (t is RectTransform rectTransform && graphic != null && graphic.enabled)
            {
                Rect rect = rectTransform.rect;
                Vector3 position = rectTransform.position;
                float x = point.x - position.x - rect.x;
                float y = point.y - position.y - rect.y;
                if (x >= 0f && x <= rect.width && y >= 0f && y <= rect.height)
                {
                    hit = t.gameObject;
                }
            }
            foreach (Transform child in t)
            {
                hit = Hit(child, point) ?? hit;
            }
            return hit;
        }

        private static List<T> Handlers<T>(GameObject go) where T : class
        {
            var handlers = new List<T>();
            foreach (Component c in go.GetComponents<Component>())
            {
                if (c is T handler && (!(c is Behaviour behaviour) || behaviour.enabled))
                {
                    handlers.Add(handler);
                }
            }
            return handlers;
        }

        private void OnEnable()
        {
            _eventSystems.Add(this);
        }

        private void OnDisable()
        {
            _eventSystems.Remove(this);
        }
    }
}
