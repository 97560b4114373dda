using UnityEngine;

/// <summary>
/// Triggers a piece of lore and moves on
/// </summary>
public class TellPlayer : MissionNode
{
    public Lore lore;

    public override void UpdateNode()
    {
        base.UpdateNode();

        // The lore is handed to the lore manager, and the node moves on at once.
        LoreManager.TellPlayer(this.lore);
        MoveNext();
    }
}
