using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

/// <summary>
/// This missions activates a list of subsequent missions.
/// </summary>
public class ActivateMissions : MissionNode
{
    /// <summary>
    /// These are the missions that will be activated in parallel.
    /// </summary>
    [ListDrawerSettings(NumberOfItemsPerPage = 20)] public List<MissionGraph> missions;

    /// <summary>
    /// Starts only missions still in INITIAL state; null or already-started entries are logged and
    /// skipped. Always advances, even if none started.
    /// </summary>
    public override void UpdateNode()
    {
        base.UpdateNode();
        foreach (MissionGraph mission in missions)
        {
            if (mission != null && mission.CurrentState == MissionGraph.State.UNSTARTED)
            {
                // Run in parallel.
                mission.Activate();
            }
            else
            {
                Debug.LogWarning("Not starting " + mission + ": " + (mission != null ? mission.CurrentState.ToString() : "null"));
            }
        }
        MoveNext();
    }
}
