using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Large numbers of subsequent missions can be added to Missions. These are
/// shuffled and then each activated, if needed, until one works.
/// </summary>
public class ActivateRandomMission : MissionNode
{
    /// <summary>
    /// These are the subsequent missions that may be activated.
    /// </summary>
    public List<MissionGraph> missions;

    public override void UpdateNode()
    {
        base.UpdateNode();
        // Copies the list so shuffling leaves the inspector list in place.
        List<MissionGraph> futures = new List<MissionGraph>(missions);

        // Seeded by whole game time, so the same game time gives the same order. The first INITIAL
        // mission is started; the node advances even if none was.
        System.Random random = new System.Random((int)GameManager.GameTime);
        UniverseGenerator.Shuffle(futures, random);
        foreach (var future in futures)
        {
            if (future.CurrentState == MissionGraph.State.UNSTARTED)
            {
                UnityEngine.Debug.Log($"Activating {future}");
                future.Activate();
                break;
            }
        }
        MoveNext();
    }
}
