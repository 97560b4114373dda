/*
 * Rejects a sector whose pointsOfInterest total already exceeds maxPoi; a total equal to maxPoi
 * still passes.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "MaxPoi", menuName = "Procedural/Constraint/Max POI")]
public class MaxPoiConstraint : ProceduralConstraint
{
    public float maxPoi;
    
    public override bool IsValidPlacement(SectorData sector, PersistentData location)
    {
        if (sector.pointsOfInterest > maxPoi)
        {
            return false;
        }
        
        return true;
    }
}
