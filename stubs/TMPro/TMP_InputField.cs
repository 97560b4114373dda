// Stand-in for TextMesh Pro's TMPro.TMP_InputField: keeps its text, raises onValueChanged when it changes; the host types into it and invokes onEndEdit.
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        public class SubmitEvent : UnityEvent<string>
        {
        }

        private string _text = string.Empty;
        private TMP_FontAsset _fontAsset;

        /// <summary>host API: the text widget that shows the field's text, if any.</summary>
        public TMP_Text textComponent;

        /// <summary>host API: listeners the scene wires to the field.</summary>
        public OnChangeEvent onValueChanged = new OnChangeEvent();

        /// <summary>host API: invoked by the host when typing ends.</summary>
        public SubmitEvent onEndEdit = new SubmitEvent();

        public string text
        {
            get { return _text; }
            set
            {
                value = value ?? string.Empty;
                if (_text == value)
                {
                    return;
                }
                _text = value;
                if (textComponent != null)
                {
                    textComponent.text = value;
                }
                onValueChanged.Invoke(value);
            }
        }

        public TMP_FontAsset fontAsset
        {
            get { return _fontAsset; }
            set
            {
                _fontAsset = value;
                if (textComponent != null)
                {
                    textComponent.font = value;
                }
            }
        }

        /// <summary>The field is being typed into while it is the selected object.</summary>
        public bool isFocused
        {
            get { return EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject; }
        }
    }
}
