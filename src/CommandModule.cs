/*
 * Threat is a flat 5 plus a tenth of max health.
 */
using UnityEngine;

public class CommandModule : StatModule
{
    public override float ThreatLevel
    {
        get { return 5f + Health.maxHealth * 0.1f; }
    }
}
