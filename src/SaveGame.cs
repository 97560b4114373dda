/*
 * Triggers a quick save, then advances immediately.
 */
using UnityEngine;

public class SaveGame : MissionNode 
{
    public override void UpdateNode()
    {
        base.UpdateNode();
        GameManager.QuickSave();
        MoveNext();
    }
}
