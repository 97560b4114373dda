/*
 * Marks each listed persistent id as discovered in the game world, then advances immediately.
 */
using System.Collections.Generic;
using UnityEngine;

public class MarkDiscovered : MissionNode
{
    public List<string> persistentIds;

    public override void UpdateNode()
    {
        foreach (string id in persistentIds)
        {
            GameWorld.MarkDiscovered(id);
        }
        MoveNext();
    }
}
