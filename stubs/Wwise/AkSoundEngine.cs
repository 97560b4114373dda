// Stand-in for the Wwise sound engine's AkSoundEngine: sounds nothing, keeps the events posted and the game parameters set.
using System.Collections.Generic;
using UnityEngine;

public static class AkSoundEngine
{
    /// <summary>host API: the events posted, in order.</summary>
    public static readonly List<string> PostedEvents = new List<string>();

    /// <summary>host API: the last value set for each game parameter (RTPC).</summary>
    public static readonly Dictionary<string, float> RTPCValues = new Dictionary<string, float>();

    private static uint _lastPlayingId;

    /// <summary>Returns a new playing id, as Wwise does.</summary>
    public static uint PostEvent(string eventName, GameObject gameObject)
    {
        PostedEvents.Add(eventName);
        return ++_lastPlayingId;
    }

    /// <summary>Returns 1 (AK_Success).</summary>
    public static int SetRTPCValue(string name, float value)
    {
        RTPCValues[name] = value;
        return 1;
    }
}
