/*
 * Mission step, checked on slow updates, that rewards a new probe. Once the PROBE_COUNT lore value
 * exceeds the mission's progress, it grants a discovery or a crew message, raises progress by one
 * and advances.
 */
using System.Collections.Generic;
using UnityEngine;

public class SwarmProbeProgress : MissionNode
{
    public List<Discovery> discoveries;
    public CrewMessage noDiscoveryMessage;

    public override void SlowUpdate()
    {
        base.SlowUpdate();

        if (LoreManager.GetValue("PROBE_COUNT") > Mission.Progress)
        {
            int progress = Mission.Progress;
            // The first reward is always discoveries[0]. Later picks come from index 1 onward, so
            // the list needs at least two entries.
            if (progress == 0)
            {
                Discovery first = discoveries[0];
                DiscoveryManager.PlayerDiscovered(first);
            }
            else
            {
                Discovery choose = discoveries[UnityEngine.Random.Range(1, discoveries.Count)];

                // a little more likely you get a first time
                if (DiscoveryManager.HasPlayerDiscovered(choose) && UnityEngine.Random.Range(0f, 1f) < 0.5f)
                {
                    choose = discoveries[UnityEngine.Random.Range(1, discoveries.Count)];
                }

                if (!DiscoveryManager.HasPlayerDiscovered(choose))
                {
                    DiscoveryManager.PlayerDiscovered(choose);
                }
                else
                {
                    GameUIManager.CrewMessage = noDiscoveryMessage;
                }
            }

            // Progress rises by one per reward, even when PROBE_COUNT is several ahead.
            progress++;
            Mission.Progress = progress;
            MoveNext();
        }
    }
}
