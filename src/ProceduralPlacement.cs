/*
 * Base for placement rules. Subclasses do the placing, while IsValidForSector rejects sectors
 * closed to procedural content, rules that have reached maxPlacements, and sectors failing any
 * listed constraint.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class ProceduralPlacement : ScriptableObject
{
    public int minPlacements;
    public int maxPlacements;
    public List<ProceduralConstraint> constraints;
    /// <summary>
    /// Not saved with the asset; it starts at zero when the instance is created.
    /// </summary>
    [System.NonSerialized] public int placements = 0;
    
    public abstract bool TryPlaceInSector(GameSector sectorPrefab, SectorData sectorData, System.Random random);

    public virtual bool IsValidForSector(GameSector sectorPrefab, SectorData sectorData)
    {
        if (!sectorData.allowProcedural)
        {
            return false;
        }
                
        // A maxPlacements of zero or less means no limit.
        if (maxPlacements > 0 && placements >= maxPlacements)
        {
            return false;
        }

        foreach (var constraint in constraints)
        {
            if (!constraint.IsValidPlacement(sectorData, null))
            {
                return false;
            }
        }
        
        return true;
    }
}
