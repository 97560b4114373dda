using UnityEngine;

/// <summary>
/// This node increases or decreases a lore value a single time.
/// </summary>
public class AdjustLoreValue : MissionNode
{
    public string lore;
    public int delta;

    /// <summary>
    /// Applies delta once, then advances.
    /// </summary>
    public override void UpdateNode()
    {
        base.UpdateNode();
        LoreManager.AdjustValue(lore, delta);
        MoveNext();
    }
}
