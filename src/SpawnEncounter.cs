/*
 * Mission step that spawns the encounter in the sector of the persistent named targetId. It
 * retries on each update until that object exists, then advances.
 */
using UnityEngine;

public class SpawnEncounter : MissionNode
{
    public Encounter encounter;
    public string targetId;

    public override void UpdateNode()
    {
        base.UpdateNode();

        PersistentObject target = GameWorld.GetPersistent(targetId);

        if (target != null)
        {
            encounter.SpawnEncounter(target.Sector, target);
            MoveNext();
        }
    }
}
