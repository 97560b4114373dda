/*
 * Keeps a ship's stock of each commodity in a dictionary, seeded on Start from startingResources
 * and read or changed through GetCurrent, SetCurrent, Adjust and the Crew and Missiles shortcuts.
 * A commodity that was never set reads as 0. Save data is a list of commodity and amount pairs,
 * and loading clears the stock before refilling it, so anything absent from the save reads 0
 * afterwards.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShipCommodities : MonoBehaviour, IPersistentComponent {

    public List<CommodityQuantity> startingResources;

    private Dictionary<Commodity, int> resources = new Dictionary<Commodity, int>();
    private Ship _ship;

    public int Crew {
        get {
            return GetCurrent(Commodity.CREW);
        }
        set {
            // Exceeding MAX_CREW only logs a warning; the value is stored anyway.
            if (Ship.Stats.GetStatValue(Stat.MAX_CREW) < value) {
                Debug.LogWarning("Setting crew over max");
            }
            resources[Commodity.CREW] = value;
        }
    }

    public int Missiles {
        get {
            return GetCurrent(Commodity.MISSILES);
        }
        set {
            resources[Commodity.MISSILES] = value;
        }
    }

    private Ship Ship {
        get {
            if (_ship == null) {
                _ship = GetComponent<Ship>();
            }
            return _ship;
        }
    }

    private void Start() {
        if (startingResources != null) {
            foreach (var comm in startingResources) {
                // A commodity listed twice keeps its last quantity.
                resources[comm.commodity] = comm.quantity;
            }
        }
    }

    public int GetCurrent(Commodity resource) {
        int amount = 0;
        resources.TryGetValue(resource, out amount);
        return amount;
    }

    public void SetCurrent(Commodity resource, int amount) {
        resources[resource] = amount;
    }

    /// <summary>
    /// No clamping: a delta larger than the stock leaves a negative amount, e.g. 3 adjusted by -5
    /// stores -2.
    /// </summary>
    public void Adjust(Commodity resource, int delta) {
        int amount = 0;
        resources.TryGetValue(resource, out amount);
        amount += delta;
        resources[resource] = amount;
    }

    public object GetSaveData() {
        var data = new ShipCommodityData();
        foreach (var key in resources.Keys) {
            data.resources.Add(new CommodityQuantity(key, resources[key]));
        }
        return data;
    }

    public void LoadFromData(object data) {
        var commodityData = (ShipCommodityData)data;
        resources.Clear();
        foreach (var comm in commodityData.resources) {
            resources[comm.commodity] = comm.quantity;
        }
    }
}

[System.Serializable]
public class ShipCommodityData {
    public List<CommodityQuantity> resources = new List<CommodityQuantity>();
}
