using UnityEngine;

/// <summary>
/// Halts the mission until the mission has a flag raised.  Useful for staying still while a fleet
/// engagement occurs.
/// </summary>
public class AwaitMissionFlag : MissionNode
{
    public string flag;

    public override void UpdateNode()
    {
        base.UpdateNode();
        // Advances on the first update the flag is raised in this mission.
        if (Mission.GetFlag(flag))
        {
            MoveNext();
        }
    }
}
