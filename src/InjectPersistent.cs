/*
 * Places the prefab near targetId under assignedId and advances without checking the result,
 * unlike InjectHintObjective.
 */
using UnityEngine;

public class InjectPersistent : MissionNode
{
    public PersistentObject prefab;
    public string targetId;
    public float distance;
    public string assignedId;

    public override void UpdateNode()
    {
        base.UpdateNode();
        GameWorld.InjectPersistentNear(prefab, targetId, distance, assignedId);
        MoveNext();
    }
}
