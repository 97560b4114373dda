/*
 * Calls GameAnalytics.LogResources, then advances immediately.
 */
using UnityEngine;

public class LogResources : MissionNode
{
    public override void UpdateNode()
    {
        base.UpdateNode();
        GameAnalytics.LogResources();
        MoveNext();
    }
}
