/*
 * Makes the player forget the given lore, then advances.
 */
using UnityEngine;

public class Forget : MissionNode
{
    public Lore lore;

    public override void UpdateNode()
    {
        base.UpdateNode();
        LoreManager.Forget(lore);
        MoveNext();
    }
}
