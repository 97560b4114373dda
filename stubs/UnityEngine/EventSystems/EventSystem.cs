// Stand-in for Unity's UnityEngine.EventSystems.EventSystem: the enabled event system is `current` and keeps the selected object.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> _eventSystems = new List<EventSystem>();

        private GameObject _currentSelected;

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
