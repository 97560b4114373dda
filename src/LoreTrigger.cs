using UnityEngine;

/**
 * Attach to an object to convert an event to lore. For example, converting a 
 * Ship kill event to lore. Generally requires a Persistent component to keep track
 * of instance-specific info.
 **/
public class LoreTrigger : MonoBehaviour, IPersistentComponent, ISaveable<object>
{
    public Lore killedLore;

    private PersistentObject _persistent;
    private PersistentObject Persistent {
        get {
            if (_persistent == null) {
                _persistent = GetComponent<PersistentObject>();
            }
            return _persistent;
        }
    }
    
    /// <summary>
    /// The ship kill event fires for every ship, so OnShipKilled filters on this object's
    /// persistent id.
    /// </summary>
    void Start() {
        if (killedLore != Lore.NULL) {
            if (Persistent is Ship) {
                GameEventManager.ShipKilledEvent -= OnShipKilled;
                GameEventManager.ShipKilledEvent += OnShipKilled;
            } else {
                Debug.LogWarning("Cannot listen for killed on non-ship Persistent");
            }
        }
    }

    public object GetSaveData() {
        return new LoreTriggerData { killedLore = this.killedLore };
    }

    public void LoadFromData(object data) {
        LoreTriggerData loreTriggerData = (LoreTriggerData)data;
        killedLore = loreTriggerData.killedLore;
    }

    void OnShipKilled(object sender, ShipKilledEventArgs args) {
        // This match is what ties a global kill event to this particular object.
        if (args.ship.persistentId == Persistent.persistentId) {
            LoreManager.TellPlayer(killedLore);
        }
    }

    /// <summary>
    /// Unsubscribes so that a destroyed trigger is never called by the static event.
    /// </summary>
    void OnDestroy() {
        GameEventManager.ShipKilledEvent -= OnShipKilled;
    }
}

[System.Serializable]
public class LoreTriggerData {
    public Lore killedLore;
}
