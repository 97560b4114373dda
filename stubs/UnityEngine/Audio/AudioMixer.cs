// Stand-in for Unity's UnityEngine.Audio.AudioMixer: keeps its exposed parameters (e.g. volumes in dB); mixes nothing.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> _values = new Dictionary<string, float>();

        /// <summary>Stores the parameter's value.</summary>
        public bool SetFloat(string name, float value)
        {
            _values[name] = value;
            return true;
        }

        /// <summary>The value SetFloat stored (0 if none yet); false if the parameter was never set.</summary>
        public bool GetFloat(string name, out float value)
        {
            return _values.TryGetValue(name, out value);
        }
    }
}
