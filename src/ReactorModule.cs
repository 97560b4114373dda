/*
 * Adds the team's reactor reserves and production to the stats text. Production is stored in
 * hundredths, so 250 shows as 2.5.
 */
using UnityEngine;

public class ReactorModule : StatModule
{
	public override string StatsDescription
	{
		get {
			return base.StatsDescription + string.Format("\nReserves: {0:F0}" +
				"\nProduction: {1:F1}",
				Player.Team.GetStatModifier(Stat.ENERGY_REACTOR_RESERVES),
				Player.Team.GetStatModifier(Stat.ENERGY_REACTOR_PROD_100) / 100f);
		}
	}
}
