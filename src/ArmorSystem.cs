/*
 * Sets every module's armor rating to the ship's armor stat, then adds a bonus from each armor
 * module to itself and to its occupied neighbors. RefreshModules rebuilds the armor module list
 * and applies a flat bonus. RefreshArmorNow, scheduled from Start, reapplies the ratings from that
 * list, with each bonus scaled by module efficacy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class ArmorSystem : ShipSystem<ArmorModule>
{
	void Start()
	{
		GameTaskManager.ScheduleTask(RefreshArmor, 1.5f, 0.1f, 1 );
	}


	public override void RefreshModules(ICollection<ShipModule> moduleValues)
	{
		// Clear Modules
		modules.Clear();

		// Every rating is reset to the base stat before any bonus is added, so repeated refreshes
		// do not pile up. A module beside two armor modules receives both bonuses.
		int armorStat = Ship.Stats.GetStatValue(Stat.ARMOR);

		// Add all modules
		foreach(var module in moduleValues)
		{
			// Add Armor first
			module.Health.armorRating = armorStat;

			// Bonus to self
			if(module is ArmorModule)
			{
				modules.Add((ArmorModule)module);
			}
		}

		int armorModuleBonus = Ship.Stats.GetStatValue(Stat.ARMOR_MODULE_BONUS);
		foreach(var module in modules)
		{
			// Bonus to self
			module.Health.armorRating += armorModuleBonus;
			// Bonus to neighbors
			foreach(var neighbor in Ship.GetNeighbors(module))
			{
				neighbor.Health.armorRating += armorModuleBonus;
			}
		}



	}

	IEnumerable RefreshArmor()
	{
		RefreshArmorNow();
		yield return null;
	}

	public void RefreshArmorNow()
	{
		if(Ship == null || !Ship.IsAlive) 
		{
			return;
		}
		int armorStat = Ship.Stats.GetStatValue(Stat.ARMOR);

		foreach(var module in Ship.Modules)
		{
			if(module == null) continue;
			module.Health.armorRating = armorStat;
		}

		int armorModuleBonus = Ship.Stats.GetStatValue(Stat.ARMOR_MODULE_BONUS);
		foreach(var module in modules)
		{
			if(module == null) continue;

			// Truncated to an int, so an efficacy of 0.75 with a bonus of 10 gives 7.
			int bonus = (int)(module.Efficacy * armorModuleBonus);

			// Bonus to self
			module.Health.armorRating += bonus;
			// Bonus to neighbors
			List<ShipModule> neighbors = Shipbuilder.GetNeighbors(Ship, module.coordinates);
			foreach(var neighbor in neighbors)
			{
				if(neighbor == null) continue;
				neighbor.Health.armorRating += bonus;
			}
		}
	}
}
