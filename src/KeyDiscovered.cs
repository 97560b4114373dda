/*
 * Watches a list of key discoveries and counts how many the player has found. When that count
 * rises above the mission's stored progress, it saves the new count and has the first officer
 * announce it, then advances. Before counting, the crew message slot must stay empty until the
 * timer reaches minPromptDelay, and any visible message resets the timer. The announcement text
 * depends on whether this is the first key and whether the player knows the MORNINGSTAR_KEYS lore.
 * In the text, [x] is replaced by the stored progress.
 */
using System.Collections.Generic;
using UnityEngine;

public class KeyDiscovered : MissionNode
{
    const string KEY_FIELD = "KEYS_FOUND";

    public List<Discovery> keyDiscoveries;
    public float minPromptDelay = 3.0f;
    [System.NonSerialized] float crewMessageTimer = 0;
    [TextArea(3,10)] public string firstKeyKnown;
    [TextArea(3,10)] public string firstKeyUnknown;
    [TextArea(3,10)] public string subsequentKeyKnown;
    [TextArea(3,10)] public string subsequentKeyUnknown;

    /// <summary>
    /// Resets the prompt timer on each entry, since the field is not serialized.
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();
        crewMessageTimer = 0;
    }

    public override void SlowUpdate()
    {
        base.SlowUpdate();

        // Any crew message on screen both blocks the check and restarts the delay.
        if (GameUIManager.CrewMessage != null)
        {
            crewMessageTimer = 0;
            return;
        }
        else if (crewMessageTimer < minPromptDelay)
        {
            // Adds one slow-tick interval per tick; default 3 needs six free ticks.
            crewMessageTimer += MissionManager.SLOW_UPDATE;
            return;
        }

        int lastProgress = Mission.GetValue("progress");
        int progress = 0;
        foreach (var discovery in keyDiscoveries)
        {
            if (DiscoveryManager.HasPlayerDiscovered(discovery))
            {
                ++progress;
            }
        }
        // Only an increase triggers an announcement. For example, stored progress 1 with 3 keys
        // found sets progress to 3 and uses the subsequent-key text.
        if (progress > lastProgress)
        {
            Mission.Progress = progress;
            if (progress == 1)
            {
                if (LoreManager.PlayerKnows(Lore.MORNINGSTAR_KEYS))
                {
                    ShowKeyCrewMessage(firstKeyKnown);
                }
                else
                {
                    ShowKeyCrewMessage(firstKeyUnknown);
                }
            }
            else
            {
                if (LoreManager.PlayerKnows(Lore.MORNINGSTAR_KEYS))
                {
                    ShowKeyCrewMessage(subsequentKeyKnown);
                }
                else
                {
                    ShowKeyCrewMessage(subsequentKeyUnknown);
                }
            }
            MoveNext();
        }
    }

    /// <summary>
    /// Builds a first-officer crew message from the chosen text and replaces whatever crew message
    /// is current.
    /// </summary>
    void ShowKeyCrewMessage(string text)
    {
        int progress = Mission.GetValue("progress");
        text = text.Replace("[x]", progress.ToString());
        CrewMessage message = new CrewMessage("First Officer", text, Crew.FIRST_OFFICER, 0);
        GameUIManager.CrewMessage = message;
    }
}
