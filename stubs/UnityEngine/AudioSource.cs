// Stand-in for Unity's UnityEngine.AudioSource: keeps clip, volume and pitch and sounds nothing; a sound
// "plays" (isPlaying) for its clip's length of unscaled time, or until stopped if the source loops.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        private float _volume = 1f;
        private bool _playing;
        private float _playStart;
        private float _oneShotsEnd = float.NegativeInfinity;

        public AudioClip clip { get; set; }

        /// <summary>Volume, kept within 0..1 as Unity does.</summary>
        public float volume
        {
            get { return _volume; }
            set { _volume = Mathf.Clamp01(value); }
        }

        public float pitch { get; set; } = 1f;

        /// <summary>host API: whether clip repeats until Stop (Unity's default: false).</summary>
        public bool loop { get; set; }

        /// <summary>True while clip (started by Play) or a one-shot sound is still going.</summary>
        public bool isPlaying
        {
            get
            {
                float now = Time.unscaledTime;
                bool main = _playing && clip != null && (loop || now - _playStart < clip.length);
                return main || now < _oneShotsEnd;
            }
        }

        /// <summary>Starts clip from the beginning; a disabled source or one on an inactive object does not play.</summary>
        public void Play()
        {
            if (clip == null || !enabled || !gameObject.activeInHierarchy)
            {
                return;
            }
            _playing = true;
            _playStart = Time.unscaledTime;
        }

        /// <summary>Plays a clip once alongside whatever plays, leaving clip as it is.</summary>
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null || !enabled || !gameObject.activeInHierarchy)
            {
                return;
            }
            _oneShotsEnd = System.Math.Max(_oneShotsEnd, Time.unscaledTime + clip.length);
        }

        /// <summary>Stops clip and the one-shot sounds.</summary>
        public void Stop()
        {
            _playing = false;
            _oneShotsEnd = float.NegativeInfinity;
        }
    }
}
