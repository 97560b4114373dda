/*
 * Damages the first moduleCount modules of the target ship, each by damagePercent of that module's
 * max health. It advances even when no ship has that id.
 */
using System.Collections.Generic;
using UnityEngine;

public class DamageShip : MissionNode
{
    public string targetId;
    public float damagePercent;
    public int moduleCount;

    public override void UpdateNode()
    {
        base.UpdateNode();
        Ship target = GameWorld.GetPersistent(targetId) as Ship;
        if (target != null)
        {
            // The modules are copied into a list so they can be indexed. A moduleCount above the
            // number of modules just skips the missing indices. Example: damagePercent 0.25 on a
            // module with 400 max health deals 100.
            List<ShipModule> modules = new List<ShipModule>(target.Modules);
            for (int i = 0; i < moduleCount; ++i)
            {
                if (i < modules.Count)
                {
                    modules[i].Health.TakeDamage(damagePercent * modules[i].Health.maxHealth, null);
                }
            }
        }
        MoveNext();
    }
}
