/*
 * Passes a sector whose universe coordinates (ux, uz) lie within maxDistance of sectorCoord in
 * straight-line distance; a sector exactly at maxDistance still passes.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "MinDistance", menuName = "Procedural/Constraint/Max Distance", order = 2)]
public class ConstraintMaxDistanceFrom : ProceduralConstraint
{
    public Vector2 sectorCoord;
    public float maxDistance;
    
    public override bool IsValidPlacement(SectorData sectorData, PersistentData persistent)
    {
        if (Vector2.Distance(sectorCoord, new Vector2(sectorData.ux, sectorData.uz)) > maxDistance)
        {
            return false;
        }
        
        return true;
    }
}
