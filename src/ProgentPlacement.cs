/*
 * Places the progent object at a random angle, and at a distance between minStarDist and
 * maxStarDist, from the sector's primary star, then adds its points of interest to the sector. A
 * sector without a primary star gets nothing.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ProgentPlacement", menuName = "Procedural/Progent Placement")]
public class ProgentPlacement : ProceduralPlacement
{
    public PersistentObject progentPrefab;
    public float minStarDist = 700;
    public float maxStarDist = 2500;
    
    public override bool TryPlaceInSector(GameSector sectorPrefab, SectorData sectorData, System.Random random)
    {
        var star = sectorData.GetPrimaryStar();
        if (star == null)
        {
            return false;
        }

        float dist = UniverseGenerator.Range(minStarDist, maxStarDist, random);
        // Angle in radians from 0 to 2π, so the object can sit on any side of the star.
        float angle = UniverseGenerator.Range(0f, 2*Mathf.PI, random);
        PersistentData data = progentPrefab.GetSaveData();
        
        data.x = star.x + Mathf.Cos(angle) * dist;
        data.z = star.z + Mathf.Sin(angle) * dist;
        data.persistentId = string.Empty; // Let other code assign it
        
        sectorData.persistents.Add(data);
        
        sectorData.pointsOfInterest += progentPrefab.proceduralPOI;
        return true;
    }
}
