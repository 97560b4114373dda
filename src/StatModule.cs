/*
 * Supplies stat modifiers from an inspector-set list, building a lookup on the first query. Values
 * flagged damageEfficacy are scaled by Efficacy and rounded.
 */
using UnityEngine;
using System.Collections.Generic;

public class StatModule : ShipModule, IStatModifier
{
	public List<ModuleStat> statValues;

	[System.NonSerialized] private bool initialized;
	private List<Stat> _modifies;
	private Dictionary<Stat, ModuleStat> statLookup;

	public int GetModifier (Stat stat)
	{
		if (!initialized)
			Init();
		// If a stat appears twice, the later entry wins in the lookup, while GetModifies lists the
		// stat twice.
		if (statLookup.ContainsKey(stat)) {
			ModuleStat ms = statLookup[stat];
			if (ms.damageEfficacy)
				return (int)Mathf.Round(ms.value * Efficacy);
			return ms.value;
		}
		return 0;
	}

	public int GetModifier (Stat stat, Vector3 coordinates)
	{
		return 0; //this implementation doesn't look for a specific coordinate match
	}

	public List<Stat> GetModifies ()
	{
		if (!initialized)
			Init();
		return _modifies;
	}
	
	void Init ()
	{
		_modifies = new List<Stat>();
		statLookup = new Dictionary<Stat, ModuleStat>();
		foreach (ModuleStat ms in statValues) {
			_modifies.Add(ms.stat);
			statLookup[ms.stat] = ms;
		}
		initialized = true;
	}
}
