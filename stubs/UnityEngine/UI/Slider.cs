// Stand-in for Unity's UnityEngine.UI.Slider: a value clamped to min/max (rounded with wholeNumbers) that raises onValueChanged when it changes.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float _minValue = 0f;
        private float _maxValue = 1f;
        private bool _wholeNumbers;
        private float _value;
        private SliderEvent _onValueChanged = new SliderEvent();

        /// <summary>Setting it re-clamps the value, as in Unity.</summary>
        public float minValue
        {
            get { return _minValue; }
            set { _minValue = value; Set(_value); }
        }

        public float maxValue
        {
            get { return _maxValue; }
            set { _maxValue = value; Set(_value); }
        }

        /// <summary>host API: restricts the value to whole numbers.</summary>
        public bool wholeNumbers
        {
            get { return _wholeNumbers; }
            set { _wholeNumbers = value; Set(_value); }
        }

        public float value
        {
            get { return _wholeNumbers ? (float)Math.Round(_value) : _value; }
            set { Set(value); }
        }

        public SliderEvent onValueChanged
        {
            get { return _onValueChanged; }
            set { _onValueChanged = value; }
        }

        private void Set(float input)
        {
            float clamped = Math.Clamp(input, _minValue, _maxValue);
            if (_wholeNumbers)
            {
                clamped = (float)Math.Round(clamped);
            }
            if (_value == clamped)
            {
                return;
            }
            _value = clamped;
            _onValueChanged.Invoke(clamped);
        }
    }
}
