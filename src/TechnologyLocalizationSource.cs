/*
 * Gives each technology two symbols, sourceId.<name>_NAME and sourceId.<name>_DESCRIPTION, with
 * the asset name used unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

public class TechnologyLocalizationSource : LocalizationSource
{
	public override Dictionary<string, string> GetSymbolTextPairs()
	{
		var map = new Dictionary<string, string>();
		foreach (Technology t in Manager<AssetManager>.Instance.allTechnologies)
		{
			map[sourceId + "." + t.name + "_NAME"] = t.techName;
			map[sourceId + "." + t.name + "_DESCRIPTION"] = t.description;
		}
		return map;
	}
}
