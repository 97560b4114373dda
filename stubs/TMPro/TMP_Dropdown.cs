// Stand-in for TextMesh Pro's TMPro.TMP_Dropdown: keeps its options and value, raises onValueChanged when the value changes, shows the chosen option in captionText.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Dropdown : Selectable
    {
        public class OptionData
        {
            public string text { get; set; }

            public Sprite image { get; set; }
        }

        public class DropdownEvent : UnityEvent<int>
        {
        }

        private List<OptionData> _options = new List<OptionData>();
        private int _value;

        /// <summary>host API: the label showing the chosen option, if any.</summary>
        public TMP_Text captionText;

        /// <summary>host API: listeners the scene wires to the dropdown.</summary>
        public DropdownEvent onValueChanged = new DropdownEvent();

        public List<OptionData> options
        {
            get { return _options; }
            set { _options = value; RefreshShownValue(); }
        }

        /// <summary>As in Unity: ignored while there are no options, else clamped to them; raises onValueChanged when it changes.</summary>
        public int value
        {
            get { return _value; }
            set
            {
                if (value == _value || _options.Count == 0)
                {
                    return;
                }
                _value = System.Math.Clamp(value, 0, _options.Count - 1);
                RefreshShownValue();
                onValueChanged.Invoke(_value);
            }
        }

        public void AddOptions(List<OptionData> options)
        {
            _options.AddRange(options);
            RefreshShownValue();
        }

        /// <summary>The value is kept (options added again show it): the title menu rebuilds its language list from inside
        /// its own onValueChanged handler, which a reset value would raise again.</summary>
        public void ClearOptions()
        {
            _options.Clear();
            RefreshShownValue();
        }

        private void RefreshShownValue()
        {
            if (captionText != null)
            {
                captionText.text = _options.Count > 0 ? _options[System.Math.Clamp(_value, 0, _options.Count - 1)].text ?? string.Empty : string.Empty;
            }
        }
    }
}
