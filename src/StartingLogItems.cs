/*
 * Mission step that logs every non-null configured log item on its first update and then advances.
 */
using System.Collections.Generic;
using UnityEngine;

public class StartingLogItems : MissionNode
{
    [Sirenix.OdinInspector.ListDrawerSettings(NumberOfItemsPerPage = 20)]
    public List<LogItem> logItems;

    public override void UpdateNode()
    {
        base.UpdateNode();

        foreach (LogItem logItem in this.logItems)
        {
            if (logItem != null)
            {
                // An item without an id gets its log type, an underscore and a random non-negative
                // int, and that id is written back onto the item.
                if (string.IsNullOrEmpty(logItem.id))
                {
                    logItem.id = logItem.logType.ToString() + "_" + UnityEngine.Random.Range(0, int.MaxValue);
                }
                LogManager.LogEvent(logItem);
            }
        }
        MoveNext();
    }
}
