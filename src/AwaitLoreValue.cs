using UnityEngine;

/// <summary>
/// This mission pauses until a particular lore value is equal or greater to the given
/// value.  This can be used to wait for a conversation to finish setting the lore.
/// </summary>
public class AwaitLoreValue : MissionNode
{
    public string valueName;
    public int value = 0;

    public override void SlowUpdate()
    {
        base.SlowUpdate();
        // Checked on the slow tick; advances once the value is at least the target.
        if (LoreManager.GetValue(valueName) >= value)
        {
            MoveNext();
        }
    }
}
