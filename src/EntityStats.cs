/*
 * Works out a stat's value as the owning team's bonus plus the sum of every modifier registered
 * for that stat. Each result is cached for half a second of unscaled time. Modifiers are filed
 * under each stat they report through GetModifies. The team is read lazily from the Owner
 * component, and GetStatValue retries that lookup whenever the team is still null.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
/// <summary>
/// A cached sum together with the unscaled time it was computed, used to judge whether the entry is
/// stale.
/// </summary>
public struct StatCacheEntry {
    public int value;
    public float timestamp;
    public StatCacheEntry(int val, float time) {
        value = val;
        timestamp = time;
    }
}
public class EntityStats : MonoBehaviour
{
    [NonSerialized]
    private Team team;
	/// <summary>
	/// Entries older than this many unscaled seconds are recomputed, so pausing or time scaling
	/// does not stretch the cache.
	/// </summary>
	public const float MAX_CACHE_AGE = 0.5f;
    [NonSerialized]
    private bool initialized;

    /// <summary>
    /// A modifier is listed at most once per stat. Empty lists are removed, so ContainsKey implies
    /// at least one modifier.
    /// </summary>
    private Dictionary<Stat, List<IStatModifier>> statModifiers = new Dictionary<Stat, List<IStatModifier>>();
    [NonSerialized]
    private Dictionary<Stat, StatCacheEntry> statCache = new Dictionary<Stat, StatCacheEntry>();

    void Start() {
        if (!initialized) {
            Init();
        }
    }

    public void AddStatModifier(IStatModifier modifier) {
        if (!initialized) {
            Init();
        }
        // Adding or removing a modifier does not touch the cache, so the change shows up only
        // after the entry ages out or ClearCache is called.
        foreach (Stat stat in modifier.GetModifies()) {
            if (!statModifiers.ContainsKey(stat)) {
                statModifiers[stat] = new List<IStatModifier>();
            }
            if (!statModifiers[stat].Contains(modifier)) {
                statModifiers[stat].Add(modifier);
            }
        }
    }

    public void RemoveStatModifier(IStatModifier modifier) {
        if (!initialized) {
            Init();
        }
        foreach (Stat stat in modifier.GetModifies()) {
            if (statModifiers.ContainsKey(stat)) {
                statModifiers[stat].Remove(modifier);
                if (statModifiers[stat].Count == 0) {
                    statModifiers.Remove(stat);
                }
            }
        }
    }

    public int GetStatValue(Stat stat) {
        // A null team sends the next step back into Init, so an Owner or team assigned later is
        // picked up. Until then, each cache miss logs a warning.
        if(team == null){
            initialized = false;
        }
        if (!initialized) {
            Init();
        }
        // An entry computed at time 10.0 is served while unscaled time is below 10.5, and
        // recomputed from 10.5 on.
        if (statCache.ContainsKey(stat) && statCache[stat].timestamp + MAX_CACHE_AGE > Time.unscaledTime) {
            return statCache[stat].value;
        }
        int statValue = 0;
        if (team != null) {
            statValue += team.GetStatModifier(stat);
        } else {
            Debug.LogWarning(this + " has no team");
        }
        if (statModifiers.ContainsKey(stat)) {
            foreach (IStatModifier statModifier in statModifiers[stat]) {
                statValue += statModifier.GetModifier(stat);
            }
        }
        // Overwrites any stale entry with the fresh sum and the current time.
        statCache[stat] = new StatCacheEntry(statValue, Time.unscaledTime);
        return statValue;
    }

    public void ClearCache() {
        statCache.Clear();
    }

    /// <summary>
    /// Init marks the component initialized even when no Owner is found, so only the null-team
    /// check in GetStatValue makes it run again.
    /// </summary>
    private void Init() {
        Owner owner = GetComponent<Owner>();
        if (owner != null) {
            team = owner.Team;
        } else {
            Debug.LogError(this + " had no owner");
        }
        initialized = true;
    }
}
