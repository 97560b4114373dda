/*
 * On entry, subscribes to ship-kill events. When the ship with kitePersistentId dies, the game
 * ends with the player-killed text if the aggressor was the player, or the other-killed text
 * otherwise, and the node advances.
 */
using UnityEngine;

public class KiteStationKilled : MissionNode
{
    public string playerKilledTitle;
    [TextArea(3, 30)] public string playerKilledMessage;
    public string otherKilledTitle;
    [TextArea(3, 30)] public string otherKilledMessage;
    public string kitePersistentId = "KITE_STATION";

    public override void OnEnter()
    {
        base.OnEnter();
        // Unsubscribing first keeps a repeated entry from adding a second handler.
        GameEventManager.ShipKilledEvent -= OnKilled;
        GameEventManager.ShipKilledEvent += OnKilled;
    }

    void OnKilled(object sender, ShipKilledEventArgs shipKilled)
    {
        if (shipKilled.ship.persistentId == kitePersistentId)
        {
            // The handler is removed before GameOver so that later ship kills do not run it again.
            GameEventManager.ShipKilledEvent -= OnKilled;
            if (shipKilled.aggressor == TeamId.PLAYER)
            {
                GameManager.GameOver(playerKilledTitle, playerKilledMessage);                
            } 
            else
            {
                GameManager.GameOver(otherKilledTitle, otherKilledMessage);
            }
            MoveNext();
        }
    }
}
