/*
 * Fails any sector that already has WarpNexusData among its persistents, so placements guarded by
 * it only go into sectors without a nexus.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NoNexus", menuName = "Procedural/Constraint/No Nexus")]
public class NoNexusConstraint : ProceduralConstraint
{
    public override bool IsValidPlacement(SectorData sector, PersistentData location)
    {
        foreach (var persistent in sector.persistents)
        {
            if (persistent is WarpNexusData)
            {
                return false;
            }
        }
        
        return true;
    }
}
