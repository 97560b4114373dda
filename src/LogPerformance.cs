/*
 * Only writes a debug line saying performance logging is deprecated, then advances.
 */
using UnityEngine;

public class LogPerformance : MissionNode
{
    public override void UpdateNode()
    {
        base.UpdateNode();
        Debug.Log("Performance logging deprecated");
        MoveNext();
    }
}
