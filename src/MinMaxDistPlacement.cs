/*
 * Tries up to maxAttempts random spots in the sector and places the object at the first one that
 * is no closer than minDistance to any existing persistent, yet within maxDistance of at least
 * one.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "MinMaxPlacement", menuName = "Procedural/Min Max Distance")]
public class MinMaxDistPlacement : ProceduralPlacement
{
    public PersistentObject persistent;
    public float poiValue = 1;
    public float minDistance = 100f;
    public float maxDistance = 200f;
    /// <summary>
    /// Zero or less skips the loop, so nothing is placed.
    /// </summary>
    public int maxAttempts = 5;

    public override bool TryPlaceInSector(GameSector sectorPrefab, SectorData sectorData, System.Random random)
    {
        for (int i = 0; i < maxAttempts; i++)
        {
            // Candidates are drawn over -2000 to 2000 on each axis.
            float x = (float)(random.NextDouble() * 4000.0 - 2000.0);
            float z = (float)(random.NextDouble() * 4000.0 - 2000.0);
            Vector2 loc = new Vector2(x, z);
            bool foundNear = false;
            bool foundClose = false;
            
            foreach (PersistentData data in sectorData.persistents)
            {
                var p = new Vector2(data.x, data.z);
                var dist = Vector2.Distance(loc, p);
                if (dist < minDistance)
                {
                    foundClose = true;
                }

                if (dist < maxDistance)
                {
                    foundNear = true;
                }
            }

            // foundNear needs at least one persistent, so a sector with no persistents never
            // succeeds and the method returns false after all attempts.
            if (!foundClose && foundNear)
            {
                // Place our data
                PersistentData newData = persistent.GetSaveData();
                newData.x = x;
                newData.z = z;
                sectorData.persistents.Add(newData);
                sectorData.pointsOfInterest += poiValue;
                
                return true;
            }
        }

        return false; // Failure!
    }
}
