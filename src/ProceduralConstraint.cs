/*
 * Base for the sector tests that ProceduralPlacement.IsValidForSector runs before placing.
 */
using UnityEngine;

public abstract class ProceduralConstraint : ScriptableObject
{
    [TextArea(3, 6)]
    public string description;
    
    public abstract bool IsValidPlacement(SectorData sector, PersistentData location);
}
