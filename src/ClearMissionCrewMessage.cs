/*
 * Hides the on-screen crew message only if it is still the last one this mission showed, then
 * advances.
 */
using UnityEngine;

public class ClearMissionCrewMessage : MissionNode
{
    public override void UpdateNode()
    {
        base.UpdateNode();
        if (GameUIManager.CrewMessage == Mission.LastCrewMessage)
        {
            GameUIManager.CrewMessage = null;
        }
        MoveNext();
    }
}
