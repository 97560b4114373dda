/*
 * Mission step that, on its first update, walks the current nodes of every active mission. It
 * forces each AwaitDelay or AwaitRandomDelay node to skip its wait, then advances.
 */
using UnityEngine;

public class SkipDelays : MissionNode
{
    public override void UpdateNode()
    {
        base.UpdateNode();

        foreach (MissionGraph mission in MissionManager.AllMissions)
        {
            // Only missions in the ACTIVE state are touched; the others keep their pending delays.
            if (mission.CurrentState == MissionGraph.State.ACTIVE)
            {
                foreach (MissionNode node in mission.currentNodes)
                {
                    if (node is AwaitDelay)
                    {
                        (node as AwaitDelay).ForceSkip();
                    }
                    if (node is AwaitRandomDelay)
                    {
                        (node as AwaitRandomDelay).ForceSkip();
                    }
                }
            }
        }
        MoveNext();
    }
}
