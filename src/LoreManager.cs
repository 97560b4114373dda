/*
 * Tracks which Lore values the player knows and a table of named integer counters, both reached
 * through static methods on the singleton instance. String ids are turned into Lore by a
 * case-insensitive enum parse whose results are cached in a static dictionary. GetSaveData and
 * LoadFromData copy both collections into and out of a LoreData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LoreManager : Manager<LoreManager>, ISaveable<LoreData> {
    public List<Lore> playerLore = new List<Lore>();
    [NonSerialized]
    Dictionary<string,int> namedInts = new Dictionary<string,int>();
    [NonSerialized]
    static Dictionary<string, Lore> loreConvert = new Dictionary<string, Lore>();

    /// <summary>
    /// Results are cached, including failed parses mapped to Lore.NULL, so an unknown id logs its
    /// warning only once. Parsing ignores case, so "gateway_active" resolves to GATEWAY_ACTIVE.
    /// </summary>
    public static Lore FromString(string loreId) {
        if (loreConvert.ContainsKey(loreId)) {
            return loreConvert[loreId];
        }

        Lore lore = Lore.NULL;
        try {
            lore = (Lore)System.Enum.Parse(typeof(Lore), loreId, true);
        } catch(System.ArgumentException) {
            Debug.LogWarning("No such lore: "+loreId);
        }
        loreConvert[loreId] = lore;
        return lore;
    }

    public static bool PlayerKnows(Lore lore) {
        return Instance.playerLore.Contains(lore);
    }

    public static bool PlayerKnows(string id) {
        // Ids that don't parse count as unknown to the player.
        if (FromString(id) == Lore.NULL) {
            return false;
        }

        return Instance.playerLore.Contains(FromString(id));
    }

    public static void TellPlayer(string id) {
        if (FromString(id) == Lore.NULL) {
            Debug.LogWarning("Non-existant lore: "+id);
        }
        TellPlayer(FromString(id));
    }

    public static void TellPlayer(Lore lore) {
        // The Contains check keeps playerLore free of duplicates.
        if (Instance.playerLore.Contains(lore)) {
            return;
        }
        Instance.playerLore.Add(lore);
    }

    public static void Forget(string id) {
        Forget(FromString(id));
    }

    public static void Forget(Lore lore) {
        Instance.playerLore.Remove(lore);
    }

    /// <summary>
    /// Names never set read as 0, so AdjustValue on a fresh name with delta 1 stores 1.
    /// </summary>
    public static int GetValue(string name) {
        int val = 0;
        Instance.namedInts.TryGetValue(name, out val);
        return val;
    }

    public static void SetValue(string name, int val) {
        Instance.namedInts[name] = val;
    }

    public static void AdjustValue(string name, int delta) {
        SetValue(name, GetValue(name) + delta);
    }

    public LoreData GetSaveData() {
        var data = new LoreData();
        data.loreItems = new List<Lore>(this.playerLore);
        data.loreValues = new List<NamedInt>();
        foreach (var kvPair in this.namedInts) {
            data.loreValues.Add(new NamedInt(kvPair.Key, kvPair.Value));
        }
        return data;
    }

    public void LoadFromData(LoreData data) {
        // Both collections are replaced with new ones built from the data, so the data object is
        // not shared afterwards.
        this.playerLore = new List<Lore>(data.loreItems);
        this.namedInts = new Dictionary<string, int>();
        foreach (var item in data.loreValues) {
            namedInts[item.name] = item.integer;
        }
    }
}
