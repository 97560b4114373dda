/*
 * Map icon for a nebula, tinted with the nebula's map colour and sized from its range, whether it
 * is built from a live object or from saved data.
 */
using UnityEngine;

public class NebulaIcon : MapIcon {

    Nebula nebula;
    public float mapCorrection = 1;

    public override PersistentObject Persistent {
        get {
            return base.Persistent;
        }
        set {
            nebula = (Nebula)value;
            InitFromPrefab(nebula, nebula.maxRange);
            base.Persistent = value;
        }
    }

    public override void LoadFromData (SuperCoordinates sectorCoord, PersistentData data, PersistentObject prefab) {
        base.LoadFromData(sectorCoord, data, prefab);
        Nebula nebulaPrefab = (Nebula)prefab;
        NebulaData nebulaData = (NebulaData)data;
        InitFromPrefab(nebulaPrefab, nebulaData.maxRange);
    }

    void InitFromPrefab (Nebula nebula, float maxRange) {
        visual.GetComponent<Renderer>().material.SetColor("_TintColor", nebula.mapTint);
        // Twice the range times mapCorrection, over the sector size; with range 500, correction 1
        // and a sector size of 1000, this would give 1.
        var scale = 2 * maxRange * mapCorrection / SuperCoordinates.SECTOR_SIZE;
        visual.transform.localScale = new Vector3(scale, scale, scale);
    }
}
