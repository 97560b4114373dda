/*
 * Mission step that posts this node's localized station notice, keyed by the mission and node id,
 * to the station news, then advances.
 */
using UnityEngine;

public class StationNotice : MissionNode
{
    [TextArea(3, 6)]
    public string notice;

    public override void UpdateNode()
    {
        base.UpdateNode();

        string message = LocalizationManager.Instance.missionLocalization.LocalizeStationNotice(this.Mission, nodeId);

        LogManager.AddStationNews(message);

        MoveNext();
    }
}
