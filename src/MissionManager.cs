using PixelCrushers.DialogueSystem;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the mission lookup, the running missions and per-hint ages, and saves and restores all of
/// them; missions queued during a frame start running on the next Update.
/// </summary>
public class MissionManager : Manager<MissionManager>, ISaveable<MissionManagerData>
{
    /// <summary>
    /// Interval in seconds of the scheduled slow update; hint ages and several node timers add this
    /// per tick, so two ticks make one second.
    /// </summary>
    public const float SLOW_UPDATE = 0.5f;

    public List<ObjectiveHint> objectiveHints;

    public bool debugMissions;

    [Sirenix.OdinInspector.ReadOnly] public List<MissionNode> activeNodes;

    private List<MissionGraph> activeMissions = new List<MissionGraph>();

    /// <summary>
    /// Holds missions registered during a frame so the active list is never changed while Update
    /// iterates it.
    /// </summary>
    [NonSerialized] private List<MissionGraph> pending = new List<MissionGraph>();

    [NonSerialized] private Dictionary<string, MissionGraph> missionLookUp;

    // Used only for debugging
    public Dictionary<MissionGraph, List<MissionNode>> missionDebug;

    /// <summary>
    /// Seconds each satisfied hint has been known, keyed by persistent id; ages start at zero on
    /// the first satisfied tick.
    /// </summary>
    [NonSerialized] private Dictionary<string, float> objectiveAges = new Dictionary<string, float>();
    [NonSerialized] private bool initialized = false;
    private MissionMusicSource musicSource;
    private MissionLocalizationSource _localizationSource;

    /// <summary>
    /// Returns null and logs a warning for an unknown id, so callers must handle null.
    /// </summary>
    public static MissionGraph GetMission(string missionId)
    {
        MissionGraph mission = null;
        Instance.missionLookUp.TryGetValue(missionId, out mission);
        if (mission == null)
        {
            Debug.LogWarning("No such mission '" + missionId + "'");
        }
        return mission;
    }

    public static List<MissionGraph> AllMissions
    {
        get
        {
            if (!Instance.initialized)
            {
                Instance.Init();
            }
            // Returns a copy, so callers can change the list without touching the lookup.
            return new List<MissionGraph>(Instance.missionLookUp.Values);
        }
    }

    /// <summary>
    /// Queues a mission to become active on the next update.
    /// </summary>
    public static void RegisterActiveMission(MissionGraph mission)
    {
        if (Instance.activeMissions.Contains(mission) || Instance.pending.Contains(mission))
        {
            Debug.LogWarning($"{mission} already in active mission list");
        }
        else
        {
            Instance.pending.Add(mission);
        }
    }

    /// <summary>
    /// Picks the highest-priority hint that is satisfied, points at an existing, undiscovered
    /// landmark and is older than its minAge. Priority must be above zero to win, and ties keep the
    /// earlier hint; returns null if none qualify.
    /// </summary>
    public static string GetHintObjective()
    {
        ObjectiveHint best = null;
        float bestPriority = 0f;
        foreach (ObjectiveHint hint in Instance.objectiveHints)
        {
            if (hint.IsSatisfied())
            {
                if (!GameWorld.LandmarkExists(hint.persistentId))
                {
                    continue;
                }
                if (GameWorld.IsDiscovered(hint.persistentId))
                {
                    continue;
                }
                if (Instance.objectiveAges.ContainsKey(hint.persistentId)
                    && Instance.objectiveAges[hint.persistentId] > hint.minAge
                    && hint.priority > bestPriority)
                {
                    bestPriority = hint.priority;
                    best = hint;
                }
            }
        }
        return best?.persistentId;
    }

    public MissionLocalizationSource LocalizationSource
    {
        get
        {
            if (_localizationSource == null)
            {
                _localizationSource = GetComponent<MissionLocalizationSource>();
            }
            return _localizationSource;
        }
    }

    private MissionMusicSource MusicSource
    {
        get
        {
            if (musicSource == null)
            {
                musicSource = GetComponent<MissionMusicSource>();
            }
            if (musicSource == null)
            {
                musicSource = gameObject.AddComponent<MissionMusicSource>();
            }
            return musicSource;
        }
    }

    /// <summary>
    /// Runs once; resets every mission asset and indexes it by asset name, so a later name wins on
    /// duplicates.
    /// </summary>
    public override void Init()
    {
        if (Instance.initialized)
        {
            return;
        }
        base.Init();
        activeMissions = new List<MissionGraph>();
        missionLookUp = new Dictionary<string, MissionGraph>();
        foreach (MissionGraph mission in AssetManager.AllMissions)
        {
            mission.Reset();
            missionLookUp[mission.name] = mission;
        }
        Instance.initialized = true;
    }

    void Start()
    {
        // Schedules SlowUpdate every SLOW_UPDATE seconds, starting after the same delay.
        GameTaskManager.ScheduleTask(new GameTaskManager.Operation(SlowUpdate), SLOW_UPDATE, SLOW_UPDATE, 0.01f);
    }

    /// <summary>
    /// Order matters: missions update first, finished ones are dropped, then pending ones join, so
    /// a mission activated this frame first runs next frame.
    /// </summary>
    void Update()
    {
        // Update each active mission
        foreach (MissionGraph mission in activeMissions)
        {
            mission.UpdateMission();
        }

        if (debugMissions)
        {
            activeNodes.Clear();
            foreach (MissionGraph mission in activeMissions)
            {
                activeNodes.AddRange(mission.currentNodes);
            }
        }

        // Remove any missions that completed this frame
        activeMissions.RemoveAll(item => item.CurrentState == MissionGraph.State.COMPLETE);

        // Move pending missions into active ones
        activeMissions.AddRange(pending);
        pending.Clear();
    }

    public static void SetMissionMusic(MusicState musicState)
    {
        Instance.MusicSource.defaultState = musicState;
    }

    /// <summary>
    /// Advances hint ages only while the game is not paused, scaled by time scale: at timeScale 2
    /// each tick adds 1 second.
    /// </summary>
    IEnumerable SlowUpdate()
    {
        if (debugMissions)
        {
            missionDebug = new Dictionary<MissionGraph, List<MissionNode>>();
            foreach (MissionGraph mission in activeMissions)
            {
                missionDebug[mission] = new List<MissionNode>(mission.currentNodes);
            }
        }

        foreach (MissionGraph mission in activeMissions)
        {
            mission.SlowUpdate();
        }

        // Update objective hint ages
        if (!GameManager.IsPaused)
        {
            foreach (ObjectiveHint hint in objectiveHints)
            {
                if (hint.IsSatisfied())
                {
                    if (objectiveAges.ContainsKey(hint.persistentId))
                    {
                        // Ages grow only while the hint stays satisfied; an unsatisfied hint keeps
                        // its age rather than resetting.
                        objectiveAges[hint.persistentId] += SLOW_UPDATE * Time.timeScale;
                        hint.debugAge = (int)objectiveAges[hint.persistentId];
                    }
                    else
                    {
                        objectiveAges[hint.persistentId] = 0f;
                    }
                }
            }
        }
        yield return null;
    }

    /// <summary>
    /// Restores every saved mission still among the assets and requeues those saved as ACTIVE; they
    /// run from the next Update, not at once.
    /// </summary>
    public void LoadFromData(MissionManagerData data)
    {
        if (!initialized)
        {
            Init();
        }
        activeMissions.Clear();
        foreach (MissionGraphData missionData in data.missions)
        {
            var mission = GetMission(missionData.id);
            // A mission no longer among the assets is skipped; GetMission has warned of it.
            if (mission == null)
            {
                continue;
            }
            mission.LoadFromData(missionData);
            if (missionData.state == MissionGraph.State.ACTIVE)
            {
                RegisterActiveMission(mission);
            }
        }
        // Ages were saved as whole seconds, so fractions are lost: 12.7 is saved as 12.
        objectiveAges = new Dictionary<string, float>();
        foreach (NamedInt age in data.hintAges)
        {
            objectiveAges[age.name] = age.integer;
        }
    }

    /// <summary>
    /// Saves every known mission, whatever its state, plus hint ages truncated to ints.
    /// </summary>
    public MissionManagerData GetSaveData()
    {
        if (!initialized)
        {
            Init();
        }
        MissionManagerData data = new MissionManagerData();
        foreach (MissionGraph mission in missionLookUp.Values)
        {
            data.missions.Add(mission.GetSaveData());
        }

        foreach (var age in objectiveAges)
        {
            data.hintAges.Add(new NamedInt(age.Key, (int)age.Value));
        }
        return data;
    }
}

public class MissionManagerData
{
    public List<MissionGraphData> missions = new List<MissionGraphData>();
    public List<NamedInt> hintAges = new List<NamedInt>();
}

/// <summary>
/// If a faction like PIRATES or RUINS is deciding on a subject to feed to the player,
/// or a major player targeting decision, or a mission to activate, it first considers
/// these objectives.
/// </summary>
[Serializable]
public class ObjectiveHint
{
    /// <summary>
    /// This is the named object, location, or event that faction operations
    /// may use to make decisions.
    /// </summary>
    public string persistentId;

    /// <summary>
    /// The player must know this lore, if not 'None', for this hint to be active.
    /// </summary>
    public Lore prerequisite;

    /// <summary>
    /// The player must know this lore for at least this long to activate this hint.
    /// </summary>
    public int minAge;

    /// <summary>
    /// The higher priority has preference for pirates or ruins.
    /// </summary>
    public float priority;

    public int debugAge;

    /// <summary>
    /// Determines whether the player knows enough to receive this hint.
    /// </summary>
    /// <returns>True if the hint is satisfied.</returns>
    public bool IsSatisfied()
    {
        // With no lore manager, no hint counts as satisfied.
        if (!Manager<LoreManager>.Exists)
        {
            return false;
        }

        if (prerequisite != Lore.None && !LoreManager.PlayerKnows(prerequisite))
        {
            return false;
        }

        return true;
    }
}
