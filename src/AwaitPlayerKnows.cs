/// <summary>
/// This node pauses until the player knows a particular lore.
/// </summary>
public class AwaitPlayerKnows : MissionNode
{
    public Lore lore;

    public override void UpdateNode()
    {
        base.UpdateNode();

        // A None lore advances straight away with a warning, and the check below may call MoveNext
        // a second time that update.
        if (lore == Lore.None)
        {
            UnityEngine.Debug.LogWarning(this + " has an impossible condition, skipping");
            MoveNext();
        }

        if (LoreManager.PlayerKnows(lore))
        {
            MoveNext();
        }
    }
}
