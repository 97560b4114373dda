/*
 * Holds a weighted drop table for each DropType and picks drops from it. Init turns each table
 * into a WeightedSelector once, and SelectDrop runs Init lazily, returns null for a type with no
 * table, and may roll a second time when the first roll yields no drop.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DropManager : Manager<DropManager> {

    public Dictionary<DropType, List<DropFrequency>> dropTables;

    [NonSerialized]
    private Dictionary<DropType, WeightedSelector<Drop>> dropSelectors;

    private bool _init = false;

    public static Drop SelectDrop(DropType type) {
        if (!Instance._init) {
            Instance.Init();
        }
        if (!Instance.dropSelectors.ContainsKey(type)) {
            Debug.LogWarning("No drop table for " + type);
            return null;
        }
        var drop = Instance.dropSelectors[type].ChooseElement();
        // these drops should only appear during gameplay
        if (drop == null && Player.PlayerShip != null) {
            // re-roll 100%, adjust drop frequency check results
            var rerollChance = Player.PlayerShip.Stats.GetStatValue(Stat.DROP_REROLL_100) * 0.01f;
            // The stat is a percentage: a DROP_REROLL_100 value of 25 gives a 25% chance of one
            // extra roll, which may itself come back empty.
            if (UnityEngine.Random.Range(0f, 1f) < rerollChance) {
                drop = Instance.dropSelectors[type].ChooseElement();
            }
        }
        return drop;
    }

    public override void Init() {
        if (_init) {
            // don't re-init
            return;
        }

        base.Init();
        dropSelectors = new Dictionary<DropType, WeightedSelector<Drop>>();
        foreach (var key in dropTables.Keys) {
            dropSelectors[key] = new WeightedSelector<Drop>();
            foreach (var freq in dropTables[key]) {
                if (freq.drop != null) {
                    dropSelectors[key][freq.drop] = freq.frequency;
                } else {
                    // An entry with no drop sets the selector's default frequency instead of
                    // adding an element.
                    dropSelectors[key].SetDefaultFrequency(freq.frequency);
                }
            }
        }
        _init = true;
    }
}

[Serializable]
public class DropFrequency {
    public Drop drop;
    public int frequency;
}
