/*
 * Puts a freighter at a random angle and distance from a randomly chosen persistent in the sector,
 * with a cargo debris field centred on it, and adds the freighter's points of interest to the
 * sector. A sector with no persistents gets nothing and the call returns false.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "FreighterPlacement", menuName = "Procedural/Freighter Placement")]
public class FreighterPlacement : ProceduralPlacement
{
    public PersistentObject freighterPrefab;
    public ObstacleField cargoDebris;
    public float minDistance = 100f;
    public float maxDistance = 1000f;
    public int minDebris = 10;
    public int maxDebris = 60;
    
    public override bool TryPlaceInSector(GameSector sectorPrefab, SectorData sectorData, System.Random random)
    {
        if (sectorData.persistents.Count < 1)
        {
            return false;
        }

        int i = random.Next(sectorData.persistents.Count);
        PersistentData baseData = sectorData.persistents[i];
        // The angle spans 0 to 6.28 radians, so the offset can point any way round the chosen
        // object.
        float angle = (float)random.NextDouble() * 6.28f;
        float distance = UniverseGenerator.Range(minDistance, maxDistance, random);
        
        PersistentData freight = freighterPrefab.GetSaveData();
        freight.x = baseData.x + Mathf.Cos(angle) * distance;
        freight.z = baseData.z + Mathf.Sin(angle) * distance;
        sectorData.persistents.Add(freight);

        ObstacleData obstacleData = cargoDebris.GetSaveData() as ObstacleData;
        obstacleData.x = freight.x;
        obstacleData.z = freight.z;
        // The drawn float is truncated to a whole count of obstacles.
        obstacleData.obstacleCount = (int)UniverseGenerator.Range(minDebris, maxDebris, random);
        sectorData.persistents.Add(obstacleData);
            
        sectorData.pointsOfInterest += freighterPrefab.proceduralPOI;
        
        return true;
    }
}
