// Stand-in for Unity's UnityEngine.UI.Selectable: the base of the interactive widgets (interactable, selection, navigation).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        private bool _interactable = true;
        private Navigation _navigation = Navigation.defaultNavigation;

        public bool interactable
        {
            get { return _interactable; }
            set
            {
                _interactable = value;
                // As in Unity, a widget that stops being interactable loses the selection.
                if (!value && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
                {
                    EventSystem.current.SetSelectedGameObject(null);
                }
            }
        }

        /// <summary>host API: explicit neighbours, or automatic (nearest widget by position in that direction).</summary>
        public Navigation navigation
        {
            get { return _navigation; }
            set { _navigation = value; }
        }

        /// <summary>Interactable, and no enabled CanvasGroup above it forbids interaction.</summary>
        public virtual bool IsInteractable()
        {
            if (!_interactable)
            {
                return false;
            }
            // Every enabled CanvasGroup above the widget counts here. In Unity the walk up stops
            // at a group with ignoreParentGroups set, so groups above that one cannot forbid
            // interaction there.
            foreach (CanvasGroup group in GetComponentsInParent<CanvasGroup>(true))
            {
                if (group.enabled && !group.interactable)
                {
                    return false;
                }
            }
            return true;
        }

        public virtual void Select()
        {
            if (EventSystem.current == null)
            {
                return;
            }
            EventSystem.current.SetSelectedGameObject(gameObject);
        }

        public virtual Selectable FindSelectableOnUp()
        {
            return Find(Navigation.Mode.Vertical, _navigation.selectOnUp, Vector3.up);
        }

        public virtual Selectable FindSelectableOnDown()
        {
            return Find(Navigation.Mode.Vertical, _navigation.selectOnDown, Vector3.down);
        }

        public virtual Selectable FindSelectableOnLeft()
        {
            return Find(Navigation.Mode.Horizontal, _navigation.selectOnLeft, Vector3.left);
        }

        public virtual Selectable FindSelectableOnRight()
        {
            return Find(Navigation.Mode.Horizontal, _navigation.selectOnRight, Vector3.right);
        }

        /// <summary>
        /// dir is used as a fixed world direction. Unity first turns it by the widget's rotation
        /// (transform.rotation * Vector3.up and so on), so for a rotated widget this stub can pick
        /// a different neighbour than Unity.
        /// </summary>
        private Selectable Find(Navigation.Mode axis, Selectable explicitTarget, Vector3 dir)
        {
            Navigation.Mode mode = _navigation.mode;
            if (mode == Navigation.Mode.Explicit)
            {
                return explicitTarget;
            }
            if (mode == Navigation.Mode.Automatic || mode == axis)
            {
                return FindSelectable(dir);
            }
            return null;
        }

        /// <summary>
        /// Unity's automatic navigation, measured between transform positions: of the active interactable
        /// widgets ahead in that direction, the one with the best dot / squared distance wins.
        /// </summary>
        private Selectable FindSelectable(Vector3 dir)
        {
            Vector3 pos = transform.position;
            float maxScore = float.NegativeInfinity;
            Selectable best = null;
            foreach (Selectable sel in Object.FindObjectsOfType(typeof(Selectable)))
            {
                if (sel == this || !sel.enabled || !sel.gameObject.activeInHierarchy || !sel.IsInteractable()
                    || sel.navigation.mode == Navigation.Mode.None)
                {
                    continue;
                }
                Vector3 toSel = sel.transform.position - pos;
                float dot = Vector3.Dot(dir, toSel);
                if (dot <= 0)
                {
                    continue;
                }
                float score = dot / toSel.sqrMagnitude;
                if (score > maxScore)
                {
                    maxScore = score;
                    best = sel;
                }
            }
            return best;
        }
    }
}
