/*
 * Rejects a sector whose universe coordinates lie closer than minDistance to sectorCoord; one
 * exactly at minDistance passes, and with minDistance zero every sector passes.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "MinDistance", menuName = "Procedural/Constraint/Min Distance", order = 1)]
public class ConstraintMinDistanceFrom : ProceduralConstraint
{
    public Vector2 sectorCoord;
    public float minDistance;
    
    public override bool IsValidPlacement(SectorData sectorData, PersistentData persistent)
    {
        if (Vector2.Distance(sectorCoord, new Vector2(sectorData.ux, sectorData.uz)) < minDistance)
        {
            return false;
        }
        
        return true;
    }
}
