/*
 * Threat is a tenth of max health plus 0.02 per point of the ship's armor bonus stat, or zero
 * without a ship.
 */
using UnityEngine;

public class ArmorModule : ShipModule {
    public override float ThreatLevel
    {
        get
        {
            if (Ship == null) return 0f;
            return Health.maxHealth * 0.1f + (Ship.Stats.GetStatValue(Stat.ARMOR_MODULE_BONUS) * 0.02f);
        }
    }

    public override string StatsDescription
    {
        get { return base.StatsDescription + "\nArmor: " + Player.Team.GetStatModifier(Stat.ARMOR_MODULE_BONUS); }
    }
}
