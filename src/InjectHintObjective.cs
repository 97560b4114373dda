/*
 * On each slow tick, asks the mission manager for a hint target and tries to place the prefab near
 * it. It advances only when a target id exists and the injection reports success; otherwise it
 * retries on the next tick.
 */
using UnityEngine;

public class InjectHintObjective : MissionNode
{
    public PersistentObject prefab;
    public float distance;
    public string assignedId;

    public override void SlowUpdate()
    {
        base.SlowUpdate();
        string targetId = MissionManager.GetHintObjective();
        if (!string.IsNullOrEmpty(targetId) && GameWorld.InjectPersistentNear(prefab, targetId, distance, assignedId))
        {
            MoveNext();
        }
    }
}
