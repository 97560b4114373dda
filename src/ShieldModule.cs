/*
 * Raises module threat by a tenth of shield rate and a hundredth of shield charge.
 */
using UnityEngine;

public class ShieldModule : ShipModule
{
	public override float ThreatLevel {
		get { return Health.maxHealth * 0.1f + Ship.Stats.GetStatValue(Stat.SHIELDS_MODULE_RATE) * 0.1f + Ship.Stats.GetStatValue(Stat.SHIELDS_MODULE_CHARGE) * 0.01f; }
	}
}
