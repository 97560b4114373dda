// Stand-in for Unity's UnityEngine.ParticleSystem: keeps its modules' values and counts particles from a plain
// timeline (emission at rateOverTime from Play until Stop or the end of a non-looping duration, each particle
// living startLifetime seconds of scaled time); draws nothing. Play, Stop, Clear and IsAlive include the
// child systems, as Unity's do by default. A system whose playOnAwake is set plays from the first time it is used.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        // Module values (Unity's defaults).
        private float _duration = 5f;
        private bool _loop = true;
        private float _startLifetime = 5f;
        private bool _playOnAwake = true;
        private MinMaxGradient _startColor = new MinMaxGradient(Color.white);
        private bool _emissionEnabled = true;
        private float _rateOverTime = 10f;

        // Timeline.
        private bool _touched;
        private bool _playing;
        private float _playStart;
        private float _emitFrom;
        private float _stoppedAt = float.NegativeInfinity;

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);

        private static float Now => Time.time;

        /// <summary>Starts the auto-play of playOnAwake the first time the system is used.</summary>
        private void Wake()
        {
            if (!_touched)
            {
                _touched = true;
                if (_playOnAwake)
                {
                    Begin();
                }
            }
        }

        private void Begin()
        {
            bool hadParticles = ParticleCount() > 0;
            _playing = true;
            _playStart = Now;
            if (!hadParticles)
            {
                _emitFrom = Now;
            }
        }

        /// <summary>Playing and within its duration (or looping).</summary>
        private bool Running => _playing && (_loop || Now - _playStart < _duration);

        /// <summary>When emission last happened (now while it goes on).</summary>
        private float EmissionEnd
        {
            get
            {
                if (!_playing)
                {
                    return _stoppedAt;
                }
                float end = _loop ? Now : System.Math.Min(Now, _playStart + _duration);
                return _emissionEnabled ? end : System.Math.Min(end, _stoppedAt);
            }
        }

        private int ParticleCount()
        {
            float from = System.Math.Max(_emitFrom, Now - _startLifetime);
            float span = EmissionEnd - from;
            if (span <= 0f || _rateOverTime <= 0f)
            {
                return 0;
            }
            return System.Math.Max(1, (int)(span * _rateOverTime));
        }

        /// <summary>Number of live particles of this system.</summary>
        public int particleCount
        {
            get
            {
                Wake();
                return ParticleCount();
            }
        }

        /// <summary>True while this system or a child still plays or has live particles.</summary>
        public bool IsAlive()
        {
            foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>(true))
            {
                system.Wake();
                if (system.Running || system.ParticleCount() > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Starts emitting (this system and its children); a system that already plays goes on.</summary>
        public void Play()
        {
            foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>(true))
            {
                system._touched = true;
                if (!system.Running)
                {
                    system.Begin();
                }
            }
        }

        /// <summary>Stops emitting (this system and its children); live particles stay until they die.</summary>
        public void Stop()
        {
            foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>(true))
            {
                system.Wake();
                if (system._playing)
                {
                    system._stoppedAt = system.EmissionEnd;
                    system._playing = false;
                }
            }
        }

        /// <summary>Removes the live particles (this system and its children); emission goes on if playing.</summary>
        public void Clear()
        {
            foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>(true))
            {
                system.Wake();
                system._emitFrom = Now;
            }
        }

        private void SetEmissionEnabled(bool value)
        {
            Wake();
            if (_emissionEnabled && !value)
            {
                _stoppedAt = EmissionEnd;
            }
            _emissionEnabled = value;
        }

        /// <summary>The main module: a view whose setters write through to its system, as in Unity.</summary>
        public struct MainModule
        {
            private readonly ParticleSystem _system;

            internal MainModule(ParticleSystem system)
            {
                _system = system;
            }

            public MinMaxGradient startColor
            {
                get { return _system._startColor; }
                set { _system._startColor = value; }
            }

            /// <summary>host API: length of one emission cycle in seconds (Unity's default: 5).</summary>
            public float duration
            {
                get { return _system._duration; }
                set { _system._duration = value; }
            }

            /// <summary>host API: whether emission repeats until Stop (Unity's default: true).</summary>
            public bool loop
            {
                get { return _system._loop; }
                set { _system._loop = value; }
            }

            /// <summary>host API: seconds each particle lives (Unity's default: 5).</summary>
            public MinMaxCurve startLifetime
            {
                get { return _system._startLifetime; }
                set { _system._startLifetime = value.constant; }
            }

            /// <summary>host API: whether the system plays by itself (Unity's default: true).</summary>
            public bool playOnAwake
            {
                get { return _system._playOnAwake; }
                set { _system._playOnAwake = value; }
            }
        }

        /// <summary>The emission module: a view whose setters write through to its system, as in Unity.</summary>
        public struct EmissionModule
        {
            private readonly ParticleSystem _system;

            internal EmissionModule(ParticleSystem system)
            {
                _system = system;
            }

            public bool enabled
            {
                get { return _system._emissionEnabled; }
                set { _system.SetEmissionEnabled(value); }
            }

            /// <summary>Particles emitted per second.</summary>
            public MinMaxCurve rateOverTime
            {
                get { return _system._rateOverTime; }
                set { _system._rateOverTime = value.constant; }
            }
        }

        /// <summary>A value that Unity may vary over time; here always a constant.</summary>
        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant)
            {
                this.constant = constant;
            }

            public float constant { get; set; }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        /// <summary>A colour, or a gradient of colours.</summary>
        public struct MinMaxGradient
        {
            public MinMaxGradient(Color color)
            {
                this.color = color;
                gradient = null;
            }

            public MinMaxGradient(Gradient gradient)
            {
                color = Color.white;
                this.gradient = gradient;
            }

            public Color color { get; set; }
            public Gradient gradient { get; set; }

            public static implicit operator MinMaxGradient(Gradient gradient) => new MinMaxGradient(gradient);
        }
    }
}
