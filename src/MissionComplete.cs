/*
 * Marks the mission complete and does not call MoveNext.
 */
using UnityEngine;

public class MissionComplete : MissionNode
{
    public override void UpdateNode()
    {
        base.UpdateNode();
        Mission.Complete();
    }
}
