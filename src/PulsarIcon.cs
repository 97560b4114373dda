/*
 * Map icon for a pulsar: it copies a live pulsar's rotation, or, when loaded from saved data,
 * spins on its own at one turn per period.
 */
using UnityEngine;

public class PulsarIcon : MapIcon {
    Pulsar pulsar;
    public float scale = 50f;
    public float period = 50f;

    public override PersistentObject Persistent {
        get {
            return pulsar;
        }
        set {
            // A value that is not a pulsar is logged and ignored, and the previous pulsar is kept.
            if (value is Pulsar) {
                pulsar = (Pulsar)value;
                period = pulsar.period;
            }
            else {
                Debug.LogError(value + " was not a pulsar");
            }
        }
    }

    protected override void Update () {
        base.Update();

        if (pulsar != null) {
            transform.rotation = pulsar.transform.rotation;
        }
        else {
            // For example, a period of 50 gives 7.2 degrees per second, one full turn every 50
            // seconds.
            transform.Rotate(new Vector3(0, Time.deltaTime * 360f / period, 0));
        }
    }

    public override void LoadFromData (SuperCoordinates sectorCoord, PersistentData data, PersistentObject prefab) {
        base.LoadFromData(sectorCoord, data, prefab);
        Pulsar pulsarPrefab = (Pulsar)prefab;
        InitFromPrefab(pulsarPrefab);
        // The saved period replaces the serialized default.
        period = ((PulsarData)data).period;
    }

    void InitFromPrefab (Pulsar pulsar) {
        var scale = this.scale / SuperCoordinates.SECTOR_SIZE;
        visual.transform.localScale = new Vector3(scale, scale, scale);
    }
}
