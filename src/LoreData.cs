/*
 * Serializable save snapshot for LoreManager: known lore values and named integer counters.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LoreData {
    public List<Lore> loreItems = new List<Lore>();
    public List<NamedInt> loreValues = new List<NamedInt>();
}
