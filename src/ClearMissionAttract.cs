/*
 * Turns off the attract flag on the log item with logId, or logs a warning when there is no such
 * item. It advances in both cases.
 */
using UnityEngine;

public class ClearMissionAttract : MissionNode
{
    public string logId;

    public override void UpdateNode()
    {
        base.UpdateNode();
        LogItem item = LogManager.GetLogItem(logId);
        if (item != null)
        {
            item.attract = false;
        }
        else
        {
            Debug.LogWarning("No such item '" + logId + "' in logs");
        }
        MoveNext();
    }
}
