/*
 * Places the object at a random angle, and at a distance between minDistance and maxDistance, from
 * a randomly picked planet in the sector, then adds poiValue to the sector's points of interest.
 * Returns false when no planet qualifies.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Near Planet Placement", menuName = "Procedural/Near Planet Placement")]
public class NearPlanetPlacement : ProceduralPlacement
{
    public PersistentObject persistent;
    public bool requireAnomaly = false;
    public float minDistance = 0f;
    public float poiValue = 1;
    public float maxDistance = 100f;

    public override bool TryPlaceInSector(GameSector sectorPrefab, SectorData sectorData, System.Random random)
    {
        // Find all built planets
        List<PlanetData> planetData = new List<PlanetData>();
        foreach (var persistent in sectorData.persistents)
        {
            if (persistent is PlanetData)
            {
                var pData = (persistent as PlanetData);
                // With requireAnomaly set, only planets whose anomaly string is non-empty are
                // candidates; otherwise every planet is.
                if (!requireAnomaly || !string.IsNullOrEmpty(pData.anomaly))
                {
                    planetData.Add(persistent as PlanetData);
                }
            }
        }

        if (planetData.Count > 0)
        {
            int i = random.Next(planetData.Count);
            PersistentData baseData = planetData[i];
            // The angle runs from 0 to 6.28 radians, so the offset can lie on any side of the
            // planet.
            float angle = (float)random.NextDouble() * 6.28f;
            float distance = UniverseGenerator.Range(minDistance, maxDistance, random);
            
            PersistentData persistentData = persistent.GetSaveData();
            persistentData.x = baseData.x + Mathf.Cos(angle) * distance;
            persistentData.z = baseData.z + Mathf.Sin(angle) * distance;
            
            sectorData.persistents.Add(persistentData);
            sectorData.pointsOfInterest += poiValue;
            
            return true;
        }

        return false;
    }
}
