/*
 * Passes a sector only when its region string exactly equals one of validRegions; an empty list
 * rejects every sector.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Region", menuName = "Procedural/Constraint/Region")]
public class RegionalConstraint : ProceduralConstraint
{
    public List<string> validRegions;

    public override bool IsValidPlacement(SectorData sector, PersistentData location)
    {
        foreach (var region in validRegions) {   
            if (sector.region == region)
                return true;
        }
        return false;
    }
}
