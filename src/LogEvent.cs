/*
 * Sends an analytics event with eventId, subEventId and an empty third value, then advances.
 */
using UnityEngine;

public class LogEvent : MissionNode
{
    public string eventId;
    public string subEventId;

    public override void UpdateNode()
    {
        base.UpdateNode();
        GameAnalytics.LogEvent(eventId, subEventId, string.Empty);
        MoveNext();
    }
}
