/*
 * Bridges dialogue scripts and game state: Init registers a long list of C# methods as Lua
 * functions that conversation scripts call by name, and those functions read or change missions,
 * lore, teams, resources, world objects and settings. StartInteraction opens a session for an
 * interaction id. It loads or creates the saved InteractionData, pushes per-visit variables into
 * Dialogue Lua, and starts a fresh log entry and resource tally. Give and Take add to that tally
 * and spawn on-screen deltas. EndInteraction bumps the visit count, writes the tally into the log
 * text and files it. Session state sits in static fields, so only one interaction is open at a
 * time; per-id records are saved and restored through the ISaveable pair at the end.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using PixelCrushers.DialogueSystem;

/// <summary>
/// Singleton reached through Manager&lt;InteractionManager&gt;.Instance. Its static members hold
/// the open session, and its instance members hold scene references and the per-id records that get
/// saved.
/// </summary>
public class InteractionManager : Manager<InteractionManager>, ISaveable<List<InteractionData>>
{
    /// <summary>
    /// Chooses the log category in StartInteraction: ANOMALY maps to LogItemType.ANOMALY and
    /// CONVERSATION to LogItemType.COMM.
    /// </summary>
    public enum InteractionType
    {
        ANOMALY,
        CONVERSATION
    }

    /// <summary>
    /// Parent for CommodityDelta popups. Every StartInteraction overwrites it, and its children are
    /// destroyed there and by ClearResources.
    /// </summary>
    public RectTransform resourceContainer;
    public CommodityDelta commodityDeltaPrefab;

    /// <summary>
    /// Portrait material whose _ScanLines, _Static and _SourceImage textures are set by
    /// RepairScanlineTextures and SetImage.
    /// </summary>
    public Material portraitMaterial;
    public Texture2D staticTexture;
    public Texture2D scanlineTexture;
    /// <summary>
    /// Bounds for GiveScaled: the multiplier runs from minScaledFactor at anomaly progress 0 to
    /// maxScaledFactor at progress 1.
    /// </summary>
    public float minScaledFactor = 0.5f;
    public float maxScaledFactor = 1.5f;

    /// <summary>
    /// Records keyed by interaction id. An entry keeps visits, flags and named values between
    /// sessions, and these entries are what GetSaveData returns.
    /// </summary>
    Dictionary<string, InteractionData> interactionLookUp = new Dictionary<string, InteractionData>();

    /// <summary>
    /// True from StartInteraction until EndInteraction clears currentInteraction.
    /// </summary>
    public static bool InInteraction
    {
        get
        {
            return currentInteraction != null;
        }
    }

    /// <summary>
    /// Returns an empty string rather than null when no interaction is open.
    /// </summary>
    public static string CurrentInteractionId
    {
        get
        {
            if (currentInteraction == null)
            {
                return string.Empty;
            }
            else
            {
                return currentInteraction.id;
            }
        }
    }

    public static LogItem CurrentLog
    {
        get
        {
            return logData;
        }
    }

    /// <summary>
    /// Session state shared by the static and Lua-facing methods. currentInteraction points into
    /// interactionLookUp, so edits made through it are saved.
    /// </summary>
    static InteractionData currentInteraction;
    static SuperCoordinates interactionCoordinates;
    /// <summary>
    /// Log entry being built for the open session; EndInteraction files it and sets this back to
    /// null.
    /// </summary>
    static LogItem logData;
    
    /// <summary>
    /// Net change per commodity during the session, built by Give and Take. It is null until the
    /// first StartInteraction. EndInteraction clears it but keeps it allocated, so changes made
    /// between sessions collect here until the next StartInteraction replaces it.
    /// </summary>
    static Dictionary<Commodity, int> interactionDeltas;
    /// <summary>
    /// Subtitle speed captured in Init so SetSubtitleSpeed can restore it.
    /// </summary>
    static float defaultSubtitleSpeed;

    /// <summary>
    /// The steps run in order: language and textures first, then a fresh tally and an emptied
    /// resource container, then the Lua variables that scripts read at their first node.
    /// persistentId and coordinates may be null; coordinates are only carried into the log entry.
    /// </summary>
    public static void StartInteraction(RectTransform resourceContainer, string interactionId, InteractionType type, string persistentId = null, SuperCoordinates coordinates = null)
    {
        DialogueManager.SetLanguage(LocalizationManager.GetLocale().code);
        Manager<InteractionManager>.Instance.RepairScanlineTextures();

        Manager<InteractionManager>.Instance.resourceContainer = resourceContainer;
        interactionDeltas = new Dictionary<Commodity, int>();

        // Unity defers Destroy to the end of the frame, so removing children while enumerating the
        // transform does not disturb this loop.
        foreach (RectTransform rt in resourceContainer)
        {
            Destroy(rt.gameObject);
        }

        DialogueLua.SetVariable("playerName", Manager<Player>.Instance.playerName);
        DialogueLua.SetVariable("shipName", Manager<Player>.Instance.shipName);

        // An unseen id gets a new record that is registered at once, so it is saved even if
        // EndInteraction never runs.
        if (Manager<InteractionManager>.Instance.interactionLookUp.ContainsKey(interactionId))
        {
            currentInteraction = Manager<InteractionManager>.Instance.interactionLookUp[interactionId];
        }
        else
        {
            currentInteraction = new InteractionData();
            currentInteraction.id = interactionId;
            Manager<InteractionManager>.Instance.interactionLookUp[interactionId] = currentInteraction;
        }

        // visits is only incremented in EndInteraction, so a first visit reads 0 here.
        DialogueLua.SetVariable("visits", currentInteraction.visits);
        DialogueLua.SetVariable("lastVisit", currentInteraction.lastVisit);
        // greeted starts false for every session.
        DialogueLua.SetVariable("greeted", false);
        DialogueLua.SetVariable("persistentId", persistentId);

        logData = new LogItem();

        if (type == InteractionType.ANOMALY)
        {
            logData.logType = LogItemType.ANOMALY;
        }
        else
        {
            logData.logType = LogItemType.COMM;
        }

        // Truncated game time keeps ids distinct per visit; for example id "X" at GameTime 1234.7
        // gives "X 1234".
        logData.id = interactionId + " " + (int)GameManager.GameTime;
        interactionCoordinates = coordinates;
    }

    /// <summary>
    /// Destroys the current popups without touching the tally, so the end-of-interaction log still
    /// lists those changes.
    /// </summary>
    public static void ClearResources()
    {
        foreach (RectTransform rt in Manager<InteractionManager>.Instance.resourceContainer)
        {
            Destroy(rt.gameObject);
        }
    }

    /// <summary>
    /// Must follow StartInteraction, because it relies on the logData and interactionDeltas created
    /// there. With no open interaction it only warns.
    /// </summary>
    public static void EndInteraction()
    {
        if (currentInteraction == null)
        {
            Debug.LogWarning("No interaction to end");
            return;
        }

        Debug.Log("Ending interaction " + currentInteraction.id);

        // Visit bookkeeping is written to the shared record before currentInteraction is dropped.
        // The next StartInteraction for the same id exposes these values through the visits and
        // lastVisit Lua variables.
        currentInteraction.lastVisit = (int)GameManager.GameTime;
        currentInteraction.visits++;

        currentInteraction = null;

        // Non-crew commodities are listed one per line with an explicit sign. Zero totals, such as
        // a Give and a Take that cancel out, are left out. For example, a RESEARCH_POINTS total of
        // 4 appends a new line with +4 followed by that commodity's display name.
        foreach (KeyValuePair<Commodity, int> kvp in interactionDeltas)
        {
            if (kvp.Value != 0 && kvp.Key != Commodity.CREW)
            {
                if (kvp.Value > 0)
                {
                    logData.text += "\n+" + kvp.Value + " " + CommodityUtil.CommodityName(kvp.Key);
                }
                else
                {
                    logData.text += "\n" + kvp.Value + " " + CommodityUtil.CommodityName(kvp.Key);
                }
            }
        }

        // Crew is reported after a blank line, in words instead of a signed number. A tally of -2
        // gives "2 crew lost.", and a tally of 0 adds nothing.
        if (interactionDeltas.ContainsKey(Commodity.CREW))
        {
            int amount = interactionDeltas[Commodity.CREW];

            if (amount > 0)
            {
                logData.text += "\n\n" + amount + " crew gained.";
            }
            else if (amount < 0)
            {
                logData.text += "\n\n" + -amount + " crew lost.";
            }
        }

        logData.gametime = (int)GameManager.GameTime;
        logData.coordinates = interactionCoordinates;

        // The entry is handed to LogManager and the static reference dropped, so CurrentLog reads
        // null until the next StartInteraction.
        LogManager.LogEvent(logData);
        logData = null;

        interactionDeltas.Clear();
    }

    /// <summary>
    /// Captures the subtitle speed before any script can change it, then binds each Lua name to a
    /// method of this manager. The lambda passed to SymbolExtensions.GetMethodInfo only picks out
    /// which method to bind. The script-side name is the first argument, so renaming a C# method
    /// does not change what scripts call.
    /// </summary>
    public override void Init()
    {
        base.Init();

        defaultSubtitleSpeed = DialogueManager.DisplaySettings.subtitleSettings.subtitleCharsPerSecond;

        //Register all the methods that the LUA sources may want to call

        Lua.RegisterFunction("GetTeamDisposition", this, SymbolExtensions.GetMethodInfo(() => GetTeamDisposition(string.Empty, string.Empty)));
        Lua.RegisterFunction("SetTeamDisposition", this, SymbolExtensions.GetMethodInfo(() => SetTeamDisposition(string.Empty, string.Empty, 0)));
        Lua.RegisterFunction("SetImage", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => SetImage(string.Empty)));

        Lua.RegisterFunction("GetFlag", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => GetFlag(string.Empty)));
        Lua.RegisterFunction("SetFlag", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => SetFlag(string.Empty)));
        Lua.RegisterFunction("ClearFlag", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => ClearFlag(string.Empty)));

        Lua.RegisterFunction("GetValue", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => GetValue(string.Empty)));
        Lua.RegisterFunction("SetValue", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => SetValue(string.Empty, 0)));
        Lua.RegisterFunction("AdjustValue", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => AdjustValue(string.Empty, 0)));

        Lua.RegisterFunction("ActivateMission", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => ActivateMission(string.Empty)));
        Lua.RegisterFunction("GetMissionState", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => GetMissionState(string.Empty)));
        Lua.RegisterFunction("IsMissionActive", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => IsMissionActive(string.Empty)));
        Lua.RegisterFunction("IsMissionComplete", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => IsMissionComplete(string.Empty)));
        Lua.RegisterFunction("GetMissionFlag", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => GetMissionFlag(string.Empty, string.Empty)));
        Lua.RegisterFunction("SetMissionFlag", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => SetMissionFlag(string.Empty, string.Empty)));
        Lua.RegisterFunction("GetMissionValue", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => GetMissionValue(string.Empty, string.Empty)));
        Lua.RegisterFunction("SetMissionValue", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => SetMissionValue(string.Empty, string.Empty, 0)));

        Lua.RegisterFunction("MarkDiscovered", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => MarkDiscovered(string.Empty)));
        Lua.RegisterFunction("GetCoordinates", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => GetCoordinates(string.Empty)));
        Lua.RegisterFunction("SetObjective", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => SetObjective(string.Empty)));
        Lua.RegisterFunction("ClearObjective", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => ClearObjective(string.Empty)));

        Lua.RegisterFunction("SetPersistentFlag", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => SetPersistentFlag(string.Empty, string.Empty)));
        Lua.RegisterFunction("GetPersistentFlag", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => GetPersistentFlag(string.Empty, string.Empty)));
        Lua.RegisterFunction("ClearPersistentFlag", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => ClearPersistentFlag(string.Empty, string.Empty)));

        Lua.RegisterFunction("PlayerKnows", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => PlayerKnows(string.Empty)));
        Lua.RegisterFunction("TellPlayer", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => TellPlayer(string.Empty)));
        Lua.RegisterFunction("Forget", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => Forget(string.Empty)));
        Lua.RegisterFunction("GetGlobalValue", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => GetGlobalValue(string.Empty)));
        Lua.RegisterFunction("SetGlobalValue", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => SetGlobalValue(string.Empty, 0f)));
        Lua.RegisterFunction("AdjustGlobalValue", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => AdjustGlobalValue(string.Empty, 0f)));

        Lua.RegisterFunction("GetMorale", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => GetMorale()));
        Lua.RegisterFunction("AdjustMorale", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => AdjustMorale(0f)));

        // Give, GiveRange and GiveScaled all funnel through Give, so every grant is tallied for
        // the log.
        Lua.RegisterFunction("Give", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => Give(string.Empty, 0)));
        Lua.RegisterFunction("GiveRange", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => GiveRange(string.Empty, 0, 0)));
        Lua.RegisterFunction("GiveScaled", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => GiveScaled(string.Empty, 0)));

        Lua.RegisterFunction("GetResources", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => GetResources(string.Empty)));
        // Take and TakeRange likewise funnel through Take, which applies the stock check and the
        // crew morale penalty.
        Lua.RegisterFunction("Take", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => Take(string.Empty, 0)));
        Lua.RegisterFunction("TakeRange", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => TakeRange(string.Empty, 0, 0)));

        Lua.RegisterFunction("GetStat", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => GetStat(string.Empty)));

        Lua.RegisterFunction("HasTech", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => HasTech(string.Empty)));
        Lua.RegisterFunction("GivePlayerTech", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => GivePlayerTech(string.Empty)));
        Lua.RegisterFunction("TeamHasTech", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => TeamHasTech(string.Empty, string.Empty)));
        Lua.RegisterFunction("GiveTeamTech", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => GiveTeamTech(string.Empty, string.Empty)));

        Lua.RegisterFunction("GetGameTime", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => GetGameTime()));

        Lua.RegisterFunction("StationNotice", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => StationNotice(string.Empty)));
        Lua.RegisterFunction("Talk", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => Talk(string.Empty)));
        Lua.RegisterFunction("SetSubtitleSpeed", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => SetSubtitleSpeed(0)));

        Lua.RegisterFunction("Trade", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => Trade(string.Empty)));

        Lua.RegisterFunction("ShuffleLore", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => ShuffleLore(string.Empty)));
        Lua.RegisterFunction("PopulateLoreBuy", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => PopulateLoreBuy(string.Empty)));
        Lua.RegisterFunction("BuyLore", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => BuyLore(string.Empty, string.Empty)));

        Lua.RegisterFunction("Discover", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => Discover(string.Empty)));
        Lua.RegisterFunction("HasDiscovered", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => HasDiscovered(string.Empty)));
        Lua.RegisterFunction("AnomalyProgress", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => AnomalyProgress()));

        Lua.RegisterFunction("CrewMessage", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => CrewMessage(string.Empty)));

        Lua.RegisterFunction("Random", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => Random()));

        Lua.RegisterFunction("SendMessageTo", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => SendMessageTo(string.Empty, string.Empty)));
        Lua.RegisterFunction("SendMessageWithNumberTo", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => SendMessageWithNumberTo(string.Empty, string.Empty, 0f)));
        Lua.RegisterFunction("Summon", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => Summon(string.Empty)));
        Lua.RegisterFunction("SummonEncounter", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => SummonEncounter(string.Empty, string.Empty, 0)));
        Lua.RegisterFunction("Remove", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => Remove(string.Empty)));
        Lua.RegisterFunction("InjectPersistentNear", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => InjectPersistentNear(string.Empty, string.Empty, 0f, string.Empty)));

        Lua.RegisterFunction("SpecialLog", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => SpecialLog(string.Empty, string.Empty, string.Empty)));

        // Debug actions: Cheat toggles a flag, Teleport and Find move the ship, and Respec refunds
        // research.
        Lua.RegisterFunction("Cheat", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => Cheat()));
        Lua.RegisterFunction("Teleport", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => Teleport(string.Empty)));
        Lua.RegisterFunction("Find", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => Find(string.Empty)));
        Lua.RegisterFunction("Respec", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => Respec()));

        Lua.RegisterFunction("ImportMods", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => ImportMods()));

        Lua.RegisterFunction("SetDifficulty", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => SetDifficulty(0)));

        Lua.RegisterFunction("AchievementUnlocked", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => AchievementUnlocked(string.Empty)));
        Lua.RegisterFunction("ResetAchievements", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => ResetAchievements()));

        Lua.RegisterFunction("GetLocalized", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => GetLocalized(string.Empty)));
        Lua.RegisterFunction("SetLocale", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => SetLocale(string.Empty)));

        Lua.RegisterFunction("ListCommodities", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => ListCommodities()));
        Lua.RegisterFunction("ListPlayerKnows", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => ListPlayerKnows()));

        Lua.RegisterFunction("EndGame", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => EndGame()));
        Lua.RegisterFunction("LuaDebug", Manager<InteractionManager>.Instance, SymbolExtensions.GetMethodInfo(() => LuaDebug(string.Empty)));
    }

    public void RepairScanlineTextures()
    {
        portraitMaterial.SetTexture("_ScanLines", scanlineTexture);
        portraitMaterial.SetTexture("_Static", staticTexture);
    }

    /// <summary>
    /// Swaps only the _SourceImage texture of the portrait material. An unknown path logs a warning
    /// and leaves the previous image shown.
    /// </summary>
    public void SetImage(string resourcePath)
    {
        Sprite sprite = AssetManager.GetSprite(resourcePath);

        if(sprite != null)
        {
            portraitMaterial.SetTexture("_SourceImage", sprite.texture);
        }
        else
        {
            Debug.LogWarning("No such sprite: " + resourcePath);
        }
    }

    /// <summary>
    /// Team names go through Enum.Parse, which is case-sensitive and throws on an unknown name.
    /// Unlike Talk or Trade, the input is not upper-cased first.
    /// </summary>
    public double GetTeamDisposition(string teamId1, string teamId2)
    {
        TeamId id1 = (TeamId)Enum.Parse(typeof(TeamId), teamId1);
        TeamId id2 = (TeamId)Enum.Parse(typeof(TeamId), teamId2);

        return TeamManager.GetDisposition(id1, id2);
    }

    /// <summary>
    /// Only team1's stance toward team2 is set; the reverse direction is left alone. The double
    /// from the script is stored as a float.
    /// </summary>
    public void SetTeamDisposition(string teamId1, string teamId2, double value)
    {
        TeamId id1 = (TeamId)Enum.Parse(typeof(TeamId), teamId1);
        TeamId id2 = (TeamId)Enum.Parse(typeof(TeamId), teamId2);

        Team team = TeamManager.GetTeam(id1);
        team.SetStaticDisposition(id2, (float)value);
    }

    /// <summary>
    /// Returns false quietly when no interaction is open or no flags exist yet, so scripts can test
    /// flags before any were set.
    /// </summary>
    public bool GetFlag(string flagId)
    {
        if(currentInteraction == null || currentInteraction.flags == null)
        {
            return false;
        }

        return currentInteraction.flags.Contains(flagId);
    }

    /// <summary>
    /// Flags belong to the current interaction's record, so they survive across visits to the same
    /// id and go into save data.
    /// </summary>
    public void SetFlag(string flagId)
    {
        if(currentInteraction == null)
        {
            Debug.LogWarning("Cannot set flag without interaction ("+flagId +")");
            return;
        }

        if(currentInteraction.flags == null)
        {
            currentInteraction.flags = new List<string>();
        }

        // A flag is stored once, so a single ClearFlag removes it.
        if(!currentInteraction.flags.Contains(flagId))
        {
            currentInteraction.flags.Add(flagId);
        }
    }

    /// <summary>
    /// Removing an absent flag does nothing; only a missing interaction is reported, as an error.
    /// </summary>
    public void ClearFlag(string flagId)
    {
        if(currentInteraction == null)
        {
            Debug.LogError("Cannot clear flag without interaction");
            return;
        }

        if(currentInteraction.flags == null)
        {
            return;
        }

        currentInteraction.flags.Remove(flagId);
    }

    /// <summary>
    /// Named values are a list searched linearly by name. The first match wins, and an unknown name
    /// reads as 0, so scripts cannot tell an unset value from zero.
    /// </summary>
    public double GetValue(string name)
    {
        if(currentInteraction == null)
        {
            Debug.LogError("No current interaction: " + this);
            return 0;
        }

        if(currentInteraction.namedValues == null)
        {
            return 0;
        }

        foreach(NamedValue nv in currentInteraction.namedValues)
        {
            if(nv.name == name)
            {
                return nv.value;
            }
        }

        return 0;
    }

    /// <summary>
    /// Updates the first entry with that name in place, or appends a new one. In-place assignment
    /// inside foreach compiles only because NamedValue is a reference type. Values are stored as
    /// float, so precise doubles lose precision.
    /// </summary>
    public void SetValue(string name, double value)
    {
        if(currentInteraction == null)
        {
            Debug.LogError("No current interaction");
            return;
        }

        if(currentInteraction.namedValues == null)
        {
            currentInteraction.namedValues = new List<NamedValue>();
        }

        foreach(NamedValue nv in currentInteraction.namedValues)
        {
            if(nv.name == name)
            {
                nv.value = (float)value;
                return;
            }
        }

        currentInteraction.namedValues.Add(new NamedValue(name, (float)value));
    }

    /// <summary>
    /// Built on GetValue and SetValue, so an unset name starts from 0. Calling AdjustValue(n, 3)
    /// twice on a fresh record leaves 6.
    /// </summary>
    public void AdjustValue(string name, double delta)
    {
        if(currentInteraction == null)
        {
            Debug.LogError("No current interaction");
            return;
        }

        SetValue(name, GetValue(name) + delta);
    }

    public void ActivateMission(string missionId)
    {
        MissionGraph mission = MissionManager.GetMission(missionId);
        if(mission == null)
        {
            Debug.LogWarning("No such mission: "+ missionId);
            return;
        }

        // Only a mission still in UNSTARTED can be activated. Active or finished missions are left as
        // they are.
        if(mission.CurrentState == MissionGraph.State.UNSTARTED)
        {
            mission.Activate();
        }
        else
        {
            Debug.LogWarning("Mission already activated");
        }
    }

    /// <summary>
    /// Returns the state enum's name, or the string ERROR for an unknown id, so scripts compare
    /// against state names.
    /// </summary>
    public string GetMissionState(string missionId)
    {
        MissionGraph mission = MissionManager.GetMission(missionId);
        if(mission == null)
        {
            Debug.LogWarning("No such mission: " + missionId);
            return "ERROR";
        }

        return mission.CurrentState.ToString();
    }

    /// <summary>
    /// IsMissionActive and IsMissionComplete each test for one exact state, so a mission in any
    /// other state reads false for both.
    /// </summary>
    public bool IsMissionActive(string missionId)
    {
        MissionGraph mission = MissionManager.GetMission(missionId);
        if(mission == null)
        {
            Debug.LogWarning("No such mission: " + missionId);
            return false;
        }

        return mission.CurrentState == MissionGraph.State.ACTIVE;
    }

    public bool IsMissionComplete(string missionId)
    {
        MissionGraph mission = MissionManager.GetMission(missionId);
        if(mission == null)
        {
            Debug.LogWarning("No such mission: " + missionId);
            return false;
        }

        return mission.CurrentState == MissionGraph.State.COMPLETE;
    }

    public bool GetMissionFlag(string missionId, string flag)
    {
        MissionGraph mission = MissionManager.GetMission(missionId);
        if (mission == null)
        {
            Debug.LogWarning("No such mission: " + missionId);
            return false;
        }

        return mission.missionFlags.Contains(flag);
    }

    public void SetMissionFlag(string missionId, string flag)
    {
        MissionGraph mission = MissionManager.GetMission(missionId);
        if (mission == null)
        {
            Debug.LogWarning("No such mission: " + missionId);
            return;
        }

        mission.missionFlags.Add(flag);
    }

    /// <summary>
    /// An unknown mission returns 0. Otherwise the field is read through TryGetValue into a
    /// variable that starts at 0.
    /// </summary>
    public int GetMissionValue(string missionId, string field)
    {
        MissionGraph mission = MissionManager.GetMission(missionId);
        if (mission == null)
        {
            Debug.LogWarning("No such mission: " + missionId);
            return 0;
        }

        int value = 0;

        mission.missionValues.TryGetValue(field, out value);
        return value;
    }

    /// <summary>
    /// The indexer assignment adds the field or overwrites it.
    /// </summary>
    public void SetMissionValue(string missionId, string field, int value)
    {
        MissionGraph mission = MissionManager.GetMission(missionId);
        if (mission == null)
        {
            Debug.LogWarning("No such mission: " + missionId);
            return;
        }

        mission.missionValues[field] = value;
    }

    public void MarkDiscovered(string persistentId)
    {
        GameWorld.MarkDiscovered(persistentId);
    }

    /// <summary>
    /// Formats map x and z with one decimal: x 12.34 and z -3.21 give "12.3 x -3.2". An unknown id
    /// returns COORDINATE ERROR.
    /// </summary>
    public string GetCoordinates(string persistentId)
    {
        SuperCoordinates coordinates = GameWorld.GetPersistentSuperCoordinates(persistentId);

        if (coordinates == null)
        {
            return "COORDINATE ERROR";
        }

        return string.Format("{0:0.0} x {1:0.0}", coordinates.MapCoordinates.x, coordinates.MapCoordinates.z);
    }

    /// <summary>
    /// An objective is the persistent flag OBJECTIVE, so SetObjective and ClearObjective are
    /// SetPersistentFlag and ClearPersistentFlag with a fixed name.
    /// </summary>
    public void SetObjective(string persistentId)
    {
        GameWorld.SetPersistentFlag(persistentId, "OBJECTIVE", true);
    }

    public void ClearObjective(string persistentId)
    {
        GameWorld.SetPersistentFlag(persistentId, "OBJECTIVE", false);
    }

    public void SetPersistentFlag(string persistentId, string flag)
    {
        Debug.Log("Setting persistent flag " + flag + " on " + persistentId);
        GameWorld.SetPersistentFlag(persistentId, flag, true);
    }

    public bool GetPersistentFlag(string persistentId, string flag)
    {
        return GameWorld.GetPersistentFlag(persistentId, flag);
    }

    public void ClearPersistentFlag(string persistentId, string flag)
    {
        GameWorld.SetPersistentFlag(persistentId, flag, false);
    }

    public bool PlayerKnows(string loreId)
    {
        return LoreManager.PlayerKnows(loreId);
    }

    public void TellPlayer(string loreId)
    {
        LoreManager.TellPlayer(loreId);
    }

    public void Forget(string loreId)
    {
        LoreManager.Forget(loreId);
    }

    /// <summary>
    /// Global values live in LoreManager as whole numbers. The setters below cast with (int), which
    /// truncates toward zero, so 2.9 stores 2 and -2.9 stores -2.
    /// </summary>
    public double GetGlobalValue(string name)
    {
        return LoreManager.GetValue(name);
    }

    /// <summary>
    /// Reads the value back after setting it, so the log shows what was stored after truncation.
    /// </summary>
    public void SetGlobalValue(string name, double value)
    {
        LoreManager.SetValue(name, (int)value);
        Debug.Log(name + " value is " + LoreManager.GetValue(name));
    }

    public void AdjustGlobalValue(string name, double delta)
    {
        LoreManager.AdjustValue(name, (int)delta);
    }

    public double GetMorale()
    {
        return Player.Morale;
    }

    /// <summary>
    /// Adds straight to Player.Morale; no range is applied here.
    /// </summary>
    public void AdjustMorale(double delta)
    {
        Player.Morale += (float)delta;
    }

    /// <summary>
    /// The commodity name is parsed before the ship check, so a bad name throws even when there is
    /// no ship.
    /// </summary>
    public double GetResources(string commodity)
    {
        Commodity c = (Commodity)Enum.Parse(typeof(Commodity), commodity);

        if(Player.PlayerShip == null)
        {
            return 0;
        }

        return Player.PlayerShip.Commodities.GetCurrent(c);
    }

    /// <summary>
    /// Negative amounts are clamped to 0 and fractions truncated: Give(x, 2.7) grants 2 and Give(x,
    /// -3) grants nothing. A popup needs a nonzero amount plus both a container and a prefab. The
    /// tally is skipped when no session has ever started.
    /// </summary>
    public void Give(string commodity, double amount)
    {
        if(amount < 0)
        {
            amount = 0;
        }

        Commodity c = (Commodity)Enum.Parse(typeof(Commodity), commodity);

        int resourceQty = (int)amount;

        Player.AdjustResourceQty(c, resourceQty);

        // Popups stack under the container set by StartInteraction and are cleared by the next
        // StartInteraction or by ClearResources.
        if(amount != 0 && Manager<InteractionManager>.Instance.resourceContainer != null && commodityDeltaPrefab != null)
        {
            CommodityDelta cd = Instantiate(commodityDeltaPrefab, Manager<InteractionManager>.Instance.resourceContainer, false);
            cd.Quantity = new CommodityQuantity(c, resourceQty);
        }

        // Repeated changes add up per commodity, so Give calls of 3 and 4 in one session log a
        // single +7.
        if(interactionDeltas != null)
        {
            if(interactionDeltas.ContainsKey(c))
            {
                interactionDeltas[c] += resourceQty;
            }
            else
            {
                interactionDeltas[c] = resourceQty;
            }
        }
    }

    public void GiveRange(string commodity, double min, double max)
    {
        // The +1 makes max inclusive for the int overload, as in TakeRange: GiveRange(x, 1, 5)
        // yields 1 to 5.
        float delta = Mathf.Round(UnityEngine.Random.Range((int)min, (int)max + 1));

        Give(commodity, delta);
    }

    /// <summary>
    /// Scales amount by a factor lerped between minScaledFactor and maxScaledFactor by anomaly
    /// progress, then rounds to a multiple of 5 with a floor of 5. With the defaults, amount 20
    /// gives 10 at progress 0, 20 at 0.5 and 30 at 1. Amount 2 rounds to 0 and is lifted to 5.
    /// Mathf.Round sends exact halves to the even neighbour, so 12.5 at factor 1 gives 10.
    /// </summary>
    public void GiveScaled(string commodity, double amount)
    {
        float scale = Mathf.Lerp(minScaledFactor, maxScaledFactor, GameManager.AnomalyProgress);

        //5, 10, 15, 20 etc.

        int rounded = (int)(Mathf.Round((float)((amount * scale) / 5f)) * 5f);

        if(rounded < 5)
        {
            rounded = 5;
        }

        Give(commodity, rounded);
    }

    /// <summary>
    /// Takes nothing at all if the ship holds less than the requested amount; there is no partial
    /// take. Negative input is clamped to 0 first. The quantity is stored negative, so the tally
    /// and the popup show a loss.
    /// </summary>
    public void Take(string commodity, double amount)
    {
        if(amount < 0)
        {
            amount = 0;
        }

        int resourceQty = (int)(-amount);

        Commodity c = (Commodity)Enum.Parse(typeof(Commodity), commodity);

        if(Player.PlayerShip.Commodities.GetCurrent(c) < amount)
        {
            Debug.LogWarning("Insufficient resources to take");
            return;
        }

        Player.AdjustResourceQty(c, resourceQty);

        // Losing crew lowers the MORALE global value by the same count; taking 3 crew adjusts it
        // by -3.
        if(c == Commodity.CREW)
        {
            //Crew dropping your morale when they leave the ship, makes sense
            LoreManager.AdjustValue("MORALE", resourceQty);
        }

        if(amount != 0 && Manager<InteractionManager>.Instance.resourceContainer != null && commodityDeltaPrefab != null)
        {
            CommodityDelta cd = Instantiate(commodityDeltaPrefab, Manager<InteractionManager>.Instance.resourceContainer, false);
            cd.Quantity = new CommodityQuantity(c, resourceQty);
        }

        if (interactionDeltas != null)
        {
            if (interactionDeltas.ContainsKey(c))
            {
                interactionDeltas[c] += resourceQty;
            }
            else
            {
                interactionDeltas[c] = resourceQty;
            }
        }
    }

    /// <summary>
    /// Picks a whole number from min to max inclusive. If that number exceeds the stock, Take
    /// leaves everything untouched.
    /// </summary>
    public void TakeRange(string commodity, double min, double max)
    {
        double delta = Mathf.Round(UnityEngine.Random.Range((int)min, (int)max + 1));

        Take(commodity, delta);
    }

    /// <summary>
    /// Returns 0 when there is no ship. It also returns 0, after logging an error, for an unknown
    /// stat name or any failure in the lookup.
    /// </summary>
    public double GetStat(string statName)
    {
        if(Player.PlayerShip == null)
        {
            return 0;
        }

        try
        {
            Stat s = (Stat)Enum.Parse(typeof(Stat), statName);
            return Player.PlayerShip.Stats.GetStatValue(s);
        }
        catch(Exception)
        {
            Debug.LogError("Failed to get stat '" + statName + "'");
        }

        return 0;
    }

    public bool HasTech(string techId)
    {
        return Player.PlayerHasTech(techId);
    }

    /// <summary>
    /// Grants the technology to the player's team. GiveTeamTech does the same for a named team,
    /// whose id is parsed case-sensitively.
    /// </summary>
    public void GivePlayerTech(string techId)
    {
        Technology tech = TechnologyManager.GetTech(techId);

        if(tech == null)
        {
            Debug.LogWarning("No such tech: " + techId);
            return;
        }

        TechnologyManager.AddTech(Player.Team, tech);
    }

    public bool TeamHasTech(string teamStr, string techId)
    {
        TeamId id = (TeamId)Enum.Parse(typeof(TeamId), teamStr);

        return TechnologyManager.HasTech(id, techId);
    }

    public void GiveTeamTech(string teamStr, string techId)
    {
        TeamId id = (TeamId)Enum.Parse(typeof(TeamId), teamStr);
        Team team = TeamManager.GetTeam(id);
        Technology tech = TechnologyManager.GetTech(techId);

        if(tech == null)
        {
            Debug.LogWarning("No such tech: " + techId);
            return;
        }

        TechnologyManager.AddTech(team, tech);
    }

    public double GetGameTime()
    {
        return GameManager.GameTime;
    }

    public void StationNotice(string notice)
    {
        LogManager.AddStationNews(notice);
    }

    /// <summary>
    /// The actor name is upper-cased before parsing, so scripts may pass any case.
    /// </summary>
    public void Talk(string actor)
    {
        ActorId actorId = (ActorId)Enum.Parse(typeof(ActorId), actor.ToUpper());

        ConversationManager.OpenConversation(actorId, "Channel Open");
    }

    /// <summary>
    /// A positive speed sets characters per second. Zero or a negative value restores the speed
    /// captured in Init.
    /// </summary>
    public void SetSubtitleSpeed(double speed)
    {
        if(speed > 0)
        {
            DialogueManager.DisplaySettings.subtitleSettings.subtitleCharsPerSecond = (float)speed;
        }
        else
        {
            DialogueManager.DisplaySettings.subtitleSettings.subtitleCharsPerSecond = defaultSubtitleSpeed;
        }
    }

    /// <summary>
    /// Picks the trade partner for the team in the player's current sector and opens the trade
    /// panel on it.
    /// </summary>
    public void Trade(string teamIdStr)
    {
        TeamId id = (TeamId)Enum.Parse(typeof(TeamId), teamIdStr.ToUpper());

        TradePartner tp = TradeManager.GetTradePartner(id, GameWorld.PlayerSector);

        Manager<GameUIManager>.Instance.tradePanel.Trader = tp;
        Manager<GameUIManager>.Instance.tradePanel.Show();
    }

    public void ShuffleLore(string teamIdStr)
    {
        TeamId id = (TeamId)Enum.Parse(typeof(TeamId), teamIdStr.ToUpper());
        Team team = TeamManager.GetTeam(id);

        team.ShuffleBuyable();
    }

    /// <summary>
    /// Fills up to three menu slots from the team's buyable lore, in list order. It skips lore the
    /// player already knows and lore whose prerequisite is unknown. Slot n exposes LORE_n_MENU,
    /// _PRICE, _LORE, _RESULT and _DISCOVERY to Lua, along with the currency name and holdings,
    /// LORE_COUNT and a text list.
    /// </summary>
    public void PopulateLoreBuy(string teamIdStr)
    {
        TeamId id = (TeamId)Enum.Parse(typeof(TeamId), teamIdStr.ToUpper());
        Team team = TeamManager.GetTeam(id);

        const int MAX_ENTRIES = 3;
        int entries = 0;
        string itemList = string.Empty;

        foreach(BuyableLore bl in team.buyableLore)
        {
            // Once three slots are filled, the loop keeps running but skips every remaining entry.
            if(entries >= MAX_ENTRIES)
            {
                continue;
            }

            if(LoreManager.PlayerKnows(bl.loreId))
            {
                continue;
            }

            if(bl.lorePrerequisite != Lore.NONE && !LoreManager.PlayerKnows(bl.lorePrerequisite))
            {
                continue;
            }

            entries++;
            itemList += string.Format("{0} ({1} {2})\n\n", bl.menuText, bl.price, CommodityUtil.CommodityName(team.preferedResource));
            DialogueLua.SetVariable("LORE_" + entries + "_MENU", bl.menuText);
            DialogueLua.SetVariable("LORE_" + entries + "_PRICE", bl.price);
            DialogueLua.SetVariable("LORE_" + entries + "_LORE", bl.loreId.ToString());
            DialogueLua.SetVariable("LORE_" + entries + "_RESULT", bl.buyResultText);

            if (bl.buyDiscovery != null)
            {
                DialogueLua.SetVariable("LORE_" + entries + "_DISCOVERY", bl.buyDiscovery.name);
            }
            else
            {
                DialogueLua.SetVariable("LORE_" + entries + "_DISCOVERY", string.Empty);
            }
        }

        if(entries == 0)
        {
            itemList = "(Nothing available)";
        }

        int currentResource = Player.GetResourceQty(team.preferedResource);

        DialogueLua.SetVariable("CURRENCY", team.preferedResource.ToString());
        DialogueLua.SetVariable("CURRENCY_AVAILABLE", currentResource);
        DialogueLua.SetVariable("LORE_COUNT", entries);
        DialogueLua.SetVariable("LORE_LIST", itemList);

        // Blanks the slots after the last filled one so values from an earlier call do not linger.
        // With one entry found, slots 2 and 3 are cleared; with three, nothing is.
        entries++;

        for(; entries <= MAX_ENTRIES; entries++)
        {
            DialogueLua.SetVariable("LORE_" + entries + "_MENU", string.Empty);
            DialogueLua.SetVariable("LORE_" + entries + "_PRICE", 0);
            DialogueLua.SetVariable("LORE_" + entries + "_LORE", string.Empty);
            DialogueLua.SetVariable("LORE_" + entries + "_RESULT", string.Empty);
            DialogueLua.SetVariable("LORE_" + entries + "_DISCOVERY", string.Empty);
        }
    }

    /// <summary>
    /// Matches lore by its enum name; if several entries match, the last one wins because the loop
    /// does not stop. The steps run in order: grant the lore, log the purchase, charge the price in
    /// the team's preferred resource through Take, then run any discovery and mission attached to
    /// the entry.
    /// </summary>
    public void BuyLore(string teamIdStr, string loreId)
    {
        TeamId id = (TeamId)Enum.Parse(typeof(TeamId), teamIdStr.ToUpper());
        Team team = TeamManager.GetTeam(id);

        BuyableLore bl = null;

        foreach (BuyableLore b in team.buyableLore)
        {
            if(b.loreId.ToString() == loreId)
            {
                bl = b;
            }
        }

        if(bl == null)
        {
            Debug.LogError("Cannot buy " + loreId + " from " + teamIdStr);
            return;
        }

        TellPlayer(loreId);

        SpecialLog("Purchased: " + bl.menuText, bl.buyResultText, string.Empty);
        Take(team.preferedResource.ToString(), bl.price);
        
        if(bl.buyDiscovery != null)
        {
            Discover(bl.buyDiscovery.name);
        }

        if(bl.buyMission != null)
        {
            ActivateMission(bl.buyMission.name);
        }
    }

    /// <summary>
    /// Registers the discovery only the first time; repeat calls and unknown ids change nothing.
    /// </summary>
    public void Discover(string discoveryId)
    {
        Discovery discovery = DiscoveryManager.GetDiscovery(discoveryId);

        if(discovery == null)
        {
            Debug.LogWarning("No such discovery: " + discoveryId);
            return;
        }

        if(!DiscoveryManager.HasPlayerDiscovered(discovery))
        {
            DiscoveryManager.PlayerDiscovered(discovery);
        }
    }

    public bool HasDiscovered(string discoveryId)
    {
        Discovery discovery = DiscoveryManager.GetDiscovery(discoveryId);

        return DiscoveryManager.HasPlayerDiscovered(discovery);
    }

    public double AnomalyProgress()
    {
        return GameManager.AnomalyProgress;
    }

    public void CrewMessage(string message)
    {
        GameUIManager.CrewMessage = new CrewMessage("First Officer Reports: ", message, Crew.FIRST_OFFICER);
    }

    /// <summary>
    /// UnityEngine.Random.Range with float bounds can return both 0 and 1.
    /// </summary>
    public double Random()
    {
        return UnityEngine.Random.Range(0f, 1f);
    }

    /// <summary>
    /// Unity's SendMessage calls the named method on every component of the object's GameObject.
    /// SendMessageWithNumberTo passes the value as a float argument.
    /// </summary>
    public void SendMessageTo(string persistentId, string method)
    {
        PersistentObject po = GameWorld.GetPersistent(persistentId);

        if(po == null)
        {
            Debug.LogWarning("No persistent with id '" + persistentId + "'");
            return;
        }

        Debug.Log("Calling " + method + " on " + po);

        po.SendMessage(method);
    }

    public void SendMessageWithNumberTo(string persistentId, string method, double value)
    {
        PersistentObject po = GameWorld.GetPersistent(persistentId);

        if(po == null)
        {
            Debug.LogWarning("No persistent with id '" + persistentId + "'");
            return;
        }

        Debug.Log("Calling " + method + " on " + po + " with value " + value);

        po.SendMessage(method, (float)value);
    }

    /// <summary>
    /// Spawns the prefab in the player's sector and places it 50 units along x from the player.
    /// </summary>
    public void Summon(string prefabName)
    {
        PersistentObject po = GameWorld.SpawnPersistent(prefabName, GameWorld.PlayerSector, null);
        Vector3 position = Player.PlayerPosition;
        position.x += 50f;
        po.transform.position = position;
    }

    public void SummonEncounter(string encounterName, string persistentLocation, double delay = 0f)
    {
        EncounterManager.SpawnEncounterAt(encounterName, persistentLocation, (float)delay);
    }

    /// <summary>
    /// The map icon is notified before the GameObject is destroyed.
    /// </summary>
    public void Remove(string persistentId)
    {
        PersistentObject po = GameWorld.GetPersistent(persistentId);

        if(po == null)
        {
            Debug.LogWarning("No such persistent");
            return;
        }

        if(po.MapIcon != null)
        {
            po.MapIcon.PersistentDestroyed();
        }

        Destroy(po.gameObject);
    }

    public void InjectPersistentNear(string prefabName, string targetId, float distance, string assignedId)
    {
        PersistentObject po = PersistentFactory.GetPrefab(prefabName);

        if(po == null)
        {
            Debug.LogWarning("No such prefab '" + prefabName + "'");
            return;
        }

        GameWorld.InjectPersistentNear(po, targetId, distance, assignedId);
    }

    /// <summary>
    /// Files a GENERAL log entry stamped with whole game time; the title is passed both as the
    /// heading and in a later argument.
    /// </summary>
    public void SpecialLog(string title, string details, string imagePath = "")
    {
        LogManager.LogEvent(title, LogItemType.GENERAL, details, (int)GameManager.GameTime, imagePath, title, false);
    }

    /// <summary>
    /// Refunds every player technology with positive research points and removes it from both the
    /// PLAYER and STARCOM teams; techs worth 0 points stay. Two techs of 3 and 5 points return 8
    /// research points to the ship. Both teams then refresh their technologies.
    /// </summary>
    public void Respec()
    {
        Team team = TeamManager.GetTeam(TeamId.PLAYER);
        Team starcom = TeamManager.GetTeam(TeamId.STARCOM);

        int refundTotal = 0;

        foreach (Technology tech in TechnologyManager.GetTeamTechnologies(TeamId.PLAYER))
        {
            if(tech.researchPoints <= 0)
            {
                continue;
            }

            refundTotal += tech.researchPoints;

            TechnologyManager.RemoveTech(team, tech);
            TechnologyManager.RemoveTech(starcom, tech);
        }

        Player.PlayerShip.Commodities.Adjust(Commodity.RESEARCH_POINTS, refundTotal);

        team.UpdateTechnologies();
        starcom.UpdateTechnologies();
    }

    public void ImportMods()
    {
        Manager<ModManager>.Instance.Init();
    }

    public void SetDifficulty(double difficulty)
    {
        GameManager.Difficulty = (float)difficulty;
    }

    public void Cheat()
    {
        GameManager.CheatEnabled = !GameManager.CheatEnabled;
    }

    /// <summary>
    /// Places the player 25 units along local x from the target rather than on it. The ship's
    /// transform is moved after a short delay through DelayedAdjust.
    /// </summary>
    public void Teleport(string persistentId)
    {
        SuperCoordinates sc = GameWorld.GetPersistentSuperCoordinates(persistentId);

        if(sc == null)
        {
            Debug.LogWarning("Unable to find '" + persistentId + "'");
            return;
        }

        sc.localX += 25f;

        GameWorld.PlayerCoordinates = sc;

        StartCoroutine(DelayedAdjust(sc));
    }

    /// <summary>
    /// Case-insensitive substring search over every persistent in every sector, matching on name,
    /// id, prefab name and, for planets, anomaly. Repeated calls cycle through the matches. The
    /// last match within 0.5 map units of the player counts as current, and the next one is chosen,
    /// wrapping to the first. With three matches and the player at the third, it jumps to the
    /// first; with none nearby, it also picks the first.
    /// </summary>
    public void Find(string search)
    {
        search = search.ToLower();

        try
        {
            List<PersistentData> finds = new List<PersistentData>();

            //Go through all the persistent data looking for anything matching the strings

            foreach (SectorData sd in GameManager.GameData.sectors)
            {
                foreach (PersistentData pd in sd.persistents)
                {
                    bool matched = false;

                    if (pd.name != null && pd.name.ToLower().Contains(search))
                    {
                        matched = true;
                    }

                    if (pd.persistentId != null && pd.persistentId.ToLower().Contains(search))
                    {
                        matched = true;
                    }

                    if (pd.prefabName != null && pd.prefabName.ToLower().Contains(search))
                    {
                        matched = true;
                    }

                    if(pd is PlanetData)
                    {
                        PlanetData pld = pd as PlanetData;

                        if (pld.anomaly != null && pld.anomaly.ToLower().Contains(search))
                        {
                            matched = true;
                        }
                    }

                    if (matched)
                    {
                        finds.Add(pd);
                    }
                }
            }

            if (finds.Count == 0)
            {
                GameUIManager.LogMessage("Could not find " + search + " in universe");
                return;
            }

            int curIndex = -1;

            for (int x = 0; x < finds.Count; x++)
            {
                PersistentData pd = finds[x];

                // Distance is measured on map coordinates, not local ones.
                float dist = Vector3.Distance(GameWorld.PlayerCoordinates.MapCoordinates, pd.coordinates.MapCoordinates);

                if (dist < 0.5f)
                {
                    curIndex = x;
                }
            }

            int nextIndex = curIndex + 1;
            if (nextIndex >= finds.Count)
            {
                nextIndex = 0;
            }

            SuperCoordinates coord = finds[nextIndex].coordinates;
            // Arrival is offset 50 units along local x from the match.
            coord.localX += 50f;

            GameWorld.PlayerCoordinates = coord;

            StartCoroutine(DelayedAdjust(coord));
        }
        catch(Exception e)
        {
            GameUIManager.LogError("Exception in find: " + e);
        }
    }

    /// <summary>
    /// Waits 0.1 seconds of scaled game time, then sets the ship's transform from the local
    /// coordinates with y fixed at 0.
    /// </summary>
    IEnumerator DelayedAdjust(SuperCoordinates coord)
    {
        yield return new WaitForSeconds(0.1f);

        Player.PlayerShip.transform.position = new Vector3(coord.localX, 0f, coord.localZ);
    }

    /// <summary>
    /// An unknown achievement name makes Enum.Parse throw; the exception is caught and only logged.
    /// </summary>
    public void AchievementUnlocked(string achievement)
    {
        try
        {
            AchievementId id = (AchievementId)Enum.Parse(typeof(AchievementId), achievement);

            AchievementManager.AchievementUnlocked(id);
        }
        catch(Exception e)
        {
            Debug.LogWarning("Failed to unlock achievement: " + e);
        }
    }

    public void ResetAchievements()
    {
        AchievementManager.ResetStatsAndAchievements();
    }

    public string GetLocalized(string id)
    {
        return LocalizationManager.GetLocalizedText(id, true);
    }

    /// <summary>
    /// Sets the locale, then asks for server-side text updates.
    /// </summary>
    public void SetLocale(string code)
    {
        LocalizationManager.SetLocale(code);
        LocalizationManager.RequestServerUpdates();
    }

    /// <summary>
    /// Writes each commodity name with its hash code to the in-game log.
    /// </summary>
    public void ListCommodities()
    {
        Array commodities = Enum.GetValues(typeof(Commodity));

        Manager<GameUIManager>.Instance.log.LogItem("Commodities: ");

        foreach (Commodity c in commodities)
        {
            Manager<GameUIManager>.Instance.log.LogItem(c.ToString() + " (" + c.GetHashCode() + ")");
        }
    }

    public void ListPlayerKnows()
    {
        Manager<GameUIManager>.Instance.log.LogItem("Player Knows: ");

        foreach (Lore lore in Manager<LoreManager>.Instance.playerLore)
        {
            Manager<GameUIManager>.Instance.log.LogItem(lore.ToString() + " (" + lore.GetHashCode() + ")");
        }
    }

    public void EndGame()
    {
        MetaManager.EndGame();
    }

    /// <summary>
    /// Takes object so any Lua value can be passed. It always logs to the Unity console, and to the
    /// in-game log only when GameUIManager exists.
    /// </summary>
    public void LuaDebug(object message)
    {
        string strMessage = message.ToString();

        Debug.Log("From LUA: " + strMessage);

        if (Manager<GameUIManager>.Exists)
        {
            Manager<GameUIManager>.Instance.log.LogItem("Debug: " + strMessage);
        }
    }

    /// <summary>
    /// Replaces all records. Null entries and entries without an id are skipped, and when ids
    /// repeat the later record wins.
    /// </summary>
    public void LoadFromData(List<InteractionData> data)
    {
        interactionLookUp = new Dictionary<string, InteractionData>();

        foreach (InteractionData d in data)
        {
            if (d == null)
            {
                Debug.LogWarning("Interaction was null, skipping");
                continue;
            }
            else if (string.IsNullOrEmpty(d.id))
            {
                Debug.LogWarning("Interaction id was null, skipping");
                continue;
            }

            interactionLookUp[d.id] = d;
        }
    }

    /// <summary>
    /// Returns every record, including those created by a StartInteraction that never reached
    /// EndInteraction.
    /// </summary>
    public List<InteractionData> GetSaveData()
    {
        List<InteractionData> data = new List<InteractionData>();

        foreach (KeyValuePair<string, InteractionData> kvp in interactionLookUp)
        {
            data.Add(kvp.Value);
        }

        return data;
    }
}
