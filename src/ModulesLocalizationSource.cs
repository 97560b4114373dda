/*
 * Maps each ship module's display name to sourceId, a dot and its asset name uppercased with
 * underscores: "Cargo Bay" gives "<sourceId>.CARGO_BAY".
 */
using System.Collections.Generic;
using UnityEngine;

public class ModulesLocalizationSource : LocalizationSource
{
	public override Dictionary<string, string> GetSymbolTextPairs()
	{
		var map = new Dictionary<string, string>();
		foreach (ShipModule m in Manager<AssetManager>.Instance.allShipModules)
		{
			string baseSym = string.Format("{0}.{1}", sourceId, m.name.ToUpper().Replace(" ", "_"));
			map[baseSym] = m.moduleName;
		}
		return map;
	}
}
