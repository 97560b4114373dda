using System;
using UnityEngine;

/// <summary>
/// This mission node awaits the ability to see remote nexuses by the Nexus Navigator.
/// If the player encounters a new warp nexus but doesn't have the Nexus Navigator yet,
/// a crew member will mention the issue.
/// </summary>
public class AwaitNexusNavigator : MissionNode
{
    public CrewMessage noNavigatorMessage;
    public float nearRange = 300;

    private bool nexusNear;

    public override void OnEnter()
    {
        base.OnEnter();
        nexusNear = false;
    }

    public override void UpdateNode()
    {
        base.UpdateNode();
        foreach (var persistent in GameWorld.ActivePersistents)
        {
            if (persistent != null && persistent.GetComponent<WarpNexus>() != null && !Player.PlayerHasTech("NEXUS_NAVIGATOR")
                && Vector3.Distance(Player.PlayerPosition, persistent.Position) < nearRange)
            {
                nexusNear = true;
            }
        }
        // The flag makes the crew warning show once per mission, and only when no other crew
        // message is up.
        if (nexusNear && !Mission.missionFlags.Contains("NEXUS_DISCOVERED")
            && !GameUIManager.IsCrewMessageVisible)
        {
            Mission.missionFlags.Add("NEXUS_DISCOVERED");
            GameUIManager.CrewMessage = noNavigatorMessage;
        }
        // Getting the tech marks both gateways discovered before advancing.
        if (Player.PlayerHasTech("NEXUS_NAVIGATOR"))
        {
            GameWorld.MarkDiscovered("XENO_START_GATEWAY");
            GameWorld.MarkDiscovered("XENO_4_GATEWAY");
            MoveNext();
        }
    }
}
