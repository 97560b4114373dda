// Stand-in for Unity's UnityEngine.AudioClip: a silent placeholder that only has a length.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>host API: a silent clip one second long.</summary>
        public AudioClip() : this(1f) { }

        /// <summary>host API: a silent clip of the given length in seconds.</summary>
        public AudioClip(float length)
        {
            this.length = length;
        }

        /// <summary>Length in seconds.</summary>
        public float length { get; }
    }
}
