/*
 * Runs the game's audio in a Unity scene. It converts linear slider volumes to and from decibel
 * mixer parameters, and it plays positional game sounds from a fixed pool of AudioSources. It
 * plays UI clips through one shared source and picks a music state from registered sources. Init
 * builds the sound lookup and the pool, so PlaySound depends on it having run first. Each
 * SoundEntry lists its playing sources to enforce an instance limit, and Update prunes the stopped
 * ones. UpdateMusic selects the highest-priority music source and sends the mapped Wwise event
 * when the state changes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using Sirenix.OdinInspector;

public class SoundManager : Manager<SoundManager>
{
    public AudioMixer audioMixer;
    public List<SoundEntry> gameSounds;
    public Dictionary<UISound, AudioClip> uiSounds;
    public AudioSource audioPrefab;
    public WWiseMusicBridge wwiseBridge;
    public GameObject wwisePrefab;
    public bool enableWise;
    public float micElevation;
    public AudioListener microphone;
    public AudioSource uiAudio;
    private bool _isMuted;
    /// <summary>
    /// Master volume saved when muting, so unmuting can restore it.
    /// </summary>
    private float unmutedMaster;

    public Dictionary<MusicState, string> musicEvents = new Dictionary<MusicState, string>();
    [ReadOnly]
    public MusicState _musicState;
    public bool gameSoundsEnabled = true;
    /// <summary>
    /// Pool of reusable positional sources, replaced by Init with maxAudioSources new instances.
    /// </summary>
    private static List<AudioSource> audioSources = new List<AudioSource>();
    /// <summary>
    /// Registered music sources; destroyed ones are removed at the end of each UpdateMusic pass.
    /// </summary>
    private static List<MusicStateSource> musicSources = new List<MusicStateSource>();
    public int maxAudioSources = 10;
    /// <summary>
    /// Static, so the Wwise prefab is instantiated once even if another SoundManager wakes later.
    /// </summary>
    private static bool wwiseInit = false;
    /// <summary>
    /// Values are explicit and grouped into numeric ranges by category, such as turret 100s,
    /// missiles 200s and modules 600s.
    /// </summary>
    public enum GameSound
    {
        TURRET_WARMUP = 100,
        TURRET_FIRE = 101,

        MISSILE_LAUNCH = 201,
        MISSILE_BLAST = 205,

        PROJECTILE_IMPACT = 500,
        SHIP_COLLISION = 501,
        ASTEROID_DESTROYED = 510,
        EXPLOSION = 520,

        MODULE_BREAK = 601,
        MODULE_SHATTER = 602,
        MODULE_DEATH = 610,

        WARP_OUT = 1001,
        WARP_IN = 1002,
        NEXUS_ACTIVATE = 1100,
        PICKUP_DEFAULT = 2001,

        SHIELDS_UP = 2100,
        SHIELDS_DOWN = 2101,
        SHIELDS_HIT = 2102,

        HAVOK_BURST = 2301,

        FIGHTER_LAUNCH = 2401
    }
    private static Dictionary<GameSound, SoundEntry> soundLookup;
    public static bool IsMuted
    {
        get
        {
            return Instance._isMuted;
        }
        set
        {
            // The early return keeps a second mute from overwriting the saved volume with the zero
            // it has already set.
            if (value == Instance._isMuted)
            {
                return;
            }

            if (value)
            {
                // The current level must be captured before MasterVolume is set to zero.
                Instance.unmutedMaster = SoundManager.MasterVolume;
                MasterVolume = 0;
            }
            else
            {
                MasterVolume = Instance.unmutedMaster;
            }

            Instance._isMuted = value;
        }
    }
    public static float MasterVolume
    {
        get
        {
            float decibels = 0;
            // Mixer levels are stored in decibels; exp(dB/20) turns them back into a linear slider
            // value, e.g. -6.02 dB gives about 0.74. Silence, -80 dB, reads as 0, so the music
            // volume scaled by it is silent too.
            Instance.audioMixer.GetFloat("MasterVolume", out decibels);
            return decibels <= -80f ? 0f : Mathf.Exp(decibels / 20f);
        }
        set
        {
            float decibels = -80f;
            // Zero or negative slider values map to -80 dB, the mixer's silence, because Log(0) is
            // negative infinity; IsMuted mutes by setting zero.
            if (value > 0)
                decibels = Mathf.Log(value) * 20f;

            Instance.audioMixer.SetFloat("MasterVolume", decibels);

            //set music volume using the master volume as an offset
            MusicVolume = MusicVolume;
        }
    }

    /// <summary>
    /// Reads and writes go through the Wwise bridge; without a bridge the getter reports 0 and the
    /// setter does nothing.
    /// </summary>
    public static float MusicVolume
    {
        get
        {
            if (Instance.wwiseBridge == null)
                return 0;

            return Instance.wwiseBridge.Volume;
        }
        set
        {
            if (Instance.wwiseBridge != null)
                Instance.wwiseBridge.Volume = value;
        }
    }


    /// <summary>
    /// Uses the same dB mapping as MasterVolume on the GameVolume parameter, but the getter has no
    /// -80 floor, so a level set to 0 reads back as exp(-4), about 0.018.
    /// </summary>
    public static float GameVolume
    {
        get
        {
            float decibels = 0;
            Instance.audioMixer.GetFloat("GameVolume", out decibels);
            return Mathf.Exp(decibels / 20f);
        }
        set
        {
            float decibels = -80f;
            if (value > 0)
                decibels = Mathf.Log(value) * 20f;

            Instance.audioMixer.SetFloat("GameVolume", decibels);
        }
    }


    /// <summary>
    /// Same mapping as GameVolume, applied to the UIVolume mixer parameter.
    /// </summary>
    public static float UIVolume
    {
        get
        {
            float decibels = 0;
            Instance.audioMixer.GetFloat("UIVolume", out decibels);
            return Mathf.Exp(decibels / 20f);
        }
        set
        {
            float decibels = -80f;
            if (value > 0)
                decibels = Mathf.Log(value) * 20f;

            Instance.audioMixer.SetFloat("UIVolume", decibels);
        }
    }


    /// <summary>
    /// Drops the request silently when game sounds are disabled, every pooled source is busy, the
    /// sound has no entry, or the entry is at its limit. For example, with instanceLimit 3 and
    /// three copies still playing, a fourth call is skipped.
    /// </summary>
    public static void PlaySound(GameSound sound, Vector3 position, float volume = .5f, float pitch = 1f)
    {
        if (!Instance.gameSoundsEnabled)
        {
            return;
        }

        AudioSource source = GetAudioSource();
        if (source == null)
        {
            return;
        }

        SoundEntry entry;
        soundLookup.TryGetValue(sound, out entry);

        if (entry == null)
        {
            Debug.Log("No sound entries for " + sound);
            return;
        }

        if (entry.currentSources.Count >= entry.instanceLimit)
        {
            return;
        }

        // Pitch is set before the clip check, so an entry with no clips still changes the idle
        // source's pitch.
        source.pitch = pitch;

        //play the sound
        if (entry.sounds != null && entry.sounds.Count > 0)
        {
            AudioClip clip;
            if (entry.sounds.Count == 1)
            {
                clip = entry.sounds[0];
            }
            else
            {
                // The integer Range excludes its upper bound, so each index from 0 to Count-1 is
                // equally likely.
                int i = UnityEngine.Random.Range(0, entry.sounds.Count);
                clip = entry.sounds[i];
            }

            source.clip = clip;
            source.volume = volume;
            source.transform.position = position;
            source.Play();
            
            if(entry.currentSources == null)
            {
                entry.currentSources = new List<AudioSource>();
            }

            // The source counts against the instance limit until Update sees it has stopped.
            entry.currentSources.Add(source);
        }
    }

    public static WWiseMusicBridge WWiseMusicBridge
    {
        get
        {
            return Instance.wwiseBridge;
        }
    }


    /// <summary>
    /// Linear scan for the first idle source; it returns null when all sources are playing, which
    /// makes PlaySound drop the sound.
    /// </summary>
    private static AudioSource GetAudioSource()
    {
        foreach (AudioSource auds in audioSources)
        {
            if (!auds.isPlaying)
                return auds;
        }

        return null;
    }


    public static void PlayUI(UISound sound, float volume = 1f)
    {
        if (Instance.uiSounds.ContainsKey(sound))
        {
            Instance.uiAudio.PlayOneShot(Instance.uiSounds[sound], volume);
        }
        else
        {
            // Unmapped UI sounds fall back to the MISSING clip, so uiSounds must contain that key.
            Instance.uiAudio.PlayOneShot(Instance.uiSounds[UISound.MISSING], volume);
        }
    }


    public static void RegisterMusicSource(MusicStateSource source)
    {
        // Duplicate registration is ignored, so a source is weighed once per pass.
        if (musicSources.Contains(source))
            return;

        musicSources.Add(source);
    }


    public static void SetMicPosition(Vector3 worldPos)
    {
        // The listener sits micElevation world units above the given point; with an elevation of
        // 10 and a target at y=0 it ends up at y=10.
        SoundManager.Instance.microphone.transform.position = worldPos + Vector3.up * Instance.micElevation;
    }

    #region overrides
    public override void Init()
    {
        base.Init();
        // If two entries share a gameSound, the later one in gameSounds replaces the earlier one.
        SoundManager.soundLookup = new Dictionary<GameSound, SoundEntry>();
        foreach (SoundEntry soundEntry in this.gameSounds)
        {
            SoundManager.soundLookup[soundEntry.gameSound] = soundEntry;
        }
        
        SoundManager.audioSources = new List<AudioSource>();
        for (int i = 0; i < maxAudioSources; i++)
        {

            AudioSource audioSource = GameObject.Instantiate(audioPrefab);
            // Pooled sources are parented under the manager so they live and die with it.
            audioSource.transform.parent = this.transform;

            audioSources.Add(audioSource);
        }
    }
    #endregion


    #region unity
    void Awake()
    {
        // Guarantees PlayUI has a dictionary to query even when none was serialized.
        if (uiSounds == null)
        {
            uiSounds = new Dictionary<UISound, AudioClip>();
        }

        if (enableWise)
        {
            // The bridge must be a component on the same GameObject.
            wwiseBridge = base.GetComponent<WWiseMusicBridge>();

            if (!wwiseInit)
            {
                GameObject wwiseObj = Instantiate(wwisePrefab);
                wwiseObj.transform.parent = this.transform;
                wwiseInit = true;
            }

        }

    }

    void Start()
    {

        // Music selection runs as a task scheduled through GameTaskManager rather than in Update.
        GameTaskManager.ScheduleTask(UpdateMusic, .1f, 0, 1);
    }

    // Update is called once per frame
    void Update()
    {
        // Before Init the lookup is null and this is skipped; afterwards stopped sources are
        // cleared every frame, which frees instance-limit slots.
        if(soundLookup != null)
        {
            foreach(SoundEntry entry in soundLookup.Values)
            {
                entry.currentSources.RemoveAll((x) => { return !x.isPlaying; });
            }
        }
    }

    private IEnumerable UpdateMusic()
    {
        if (wwiseBridge == null)
            yield return null;

        // highest starts at 0 and the comparison is strict, so sources with priority 0 or less
        // never win. If none qualifies, the state becomes NONE. On equal priority the
        // earlier-registered source wins; for priorities 2 and 5, the priority-5 source's state is
        // chosen.
        MusicState best = MusicState.NONE;
        float highest = 0;
        foreach (MusicStateSource mss in musicSources)
        {
            if (mss == null)
                continue;

            if (mss.Priority > highest)
            {
                best = mss.MusicState;
                highest = mss.Priority;
            }
        }

        // The event is sent only on a change of state and only when musicEvents maps that state.
        if (best != _musicState)
        {
            _musicState = best;
            if (wwiseBridge != null && musicEvents.ContainsKey(_musicState))
            {
                wwiseBridge.WWiseEvent(musicEvents[_musicState]);
            }
        }

        musicSources.RemoveAll((item) => item == null);

        yield return null;
    }
    #endregion

}
