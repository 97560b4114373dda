// Stand-in for Unity's UnityEngine.UI.Button: a Selectable whose onClick the host invokes to click it.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : Selectable
    {
        [System.Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private ButtonClickedEvent _onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return _onClick; }
            set { _onClick = value; }
        }
    }
}
