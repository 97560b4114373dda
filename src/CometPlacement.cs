/*
 * Places a single comet in a sector. A sector that already holds any CometData is rejected before
 * the base class's shared checks. A placement copies the comet's save data, draws its orbit size,
 * shape and angle from the seeded random, and appends it to the sector's persistents.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CometPlacement", menuName = "Procedural/Comet Placement")]
public class CometPlacement : ProceduralPlacement
{
    public Comet comet;
    public float majorAxisMin = 1200.0f;
    public float majorAxisMax = 2500.0f;
    
    public float minRatio = 0.1f;
    public float maxRatio = 0.4f;
    
    public override bool IsValidForSector(GameSector sectorPrefab, SectorData sectorData)
    {
        foreach (var persistent in sectorData.persistents)
        {
            if (persistent is CometData)
            {
                return false;
            }
        }

        return base.IsValidForSector(sectorPrefab, sectorData);
    }

    public override bool TryPlaceInSector(GameSector sectorPrefab, SectorData sectorData, System.Random random)
    {
        CometData cometData = comet.GetSaveData() as CometData;
        
        cometData.majorAxis = UniverseGenerator.Range(majorAxisMin, majorAxisMax, random);
        cometData.minorAxisRatio = UniverseGenerator.Range(minRatio, maxRatio, random);
        // Theta is an angle in radians drawn from 0 to 2π.
        cometData.theta = UniverseGenerator.Range(0, 2*Mathf.PI, random);
        
        cometData.persistentId = string.Empty; // Let other code assign it
        
        sectorData.pointsOfInterest += comet.proceduralPOI;
        sectorData.persistents.Add(cometData);

        // Counted so the base class can stop placing once maxPlacements is reached.
        placements += 1;
        return true;
    }
}
