/// <summary>
/// A mission paused after triggering may be notified by this node if a kill occurs
/// with the correct subject object.
/// </summary>
public class AwaitKilled : MissionNode
{
    public string targetId;

    /// <summary>
    /// Removing before adding keeps re-entering from subscribing the handler twice.
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();
        GameEventManager.ShipKilledEvent -= OnKilled;
        GameEventManager.ShipKilledEvent += OnKilled;
    }

    void OnKilled(object sender, ShipKilledEventArgs shipKilled)
    {
        // Only a kill of the ship with targetId advances; other kills are ignored.
        if (shipKilled.ship.persistentId == targetId)
        {
            // Unregister - it should only happen once
            GameEventManager.ShipKilledEvent -= OnKilled;
            MoveNext();
        }
    }
}
