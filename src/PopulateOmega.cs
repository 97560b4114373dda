/*
 * Writes new sectors into the save data along two spiral arms, then reloads the game from that
 * data. Each arm steps outward with a growing radius, and its angle advances less per step as the
 * radius grows. Each point is truncated to integer coordinates and skipped if it is closer than
 * minSpacing to the last placed point. Each placed sector copies the prototype's data, with fresh
 * persistent ids and random planet seeds. An arm stops after mainBranchLength sectors or 1000
 * steps.
 */
using UnityEngine;

public class PopulateOmega : MissionNode 
{
    public GameSector sectorPrototype;
    public float minSpacing = 2f;
    public int mainBranchLength = 50;

    public override void UpdateNode()
    {
        base.UpdateNode();

        GameData gameData = Manager<GameManager>.Instance.GetSaveData();

        // Make two branches, each diverging
        for (int i = 0; i < 2; ++i)
        {
            float t = i*2; // timer
            float r = 4; // radius
            int sectorCount = 0;
            
            Vector2 lastVec = new Vector2(0, 0);
            for (int n = 0; n < 1000; ++n)
            {
                // increment timer and radius
                r += 0.75f;
                // Example: on the first step of arm 0, r becomes 4.75 and t becomes about 0.77,
                // giving the point (3,3), which is about 4.2 from (0,0) and so is placed. Arm 1
                // starts at t 2 and also adds 3.14 on every step.
                t += 3.14f / Mathf.Pow(r, 0.9f) + i * 3.14f;

                // polar coords to cartesian coords
                float dist = 0f;
                int xCart = (int)(Mathf.Cos(t) * (r + dist));
                int yCart = (int)(Mathf.Sin(t) * (r + dist));

                // calculate density from last spiral point
                Vector2 currVec = new Vector2(xCart, yCart);
                if (Vector2.Distance(currVec, lastVec) < minSpacing)
                {
                    continue;
                }

                SectorData newSectorData = sectorPrototype.GetSaveData();
                newSectorData.ux = xCart;
                newSectorData.uz = yCart;

                foreach (PersistentData pd in newSectorData.persistents)
                {
                    pd.persistentId = PersistentObject.GenerateID(newSectorData.sectorPrefab, pd.prefabName);
                    if (pd is PlanetData)
                    {
                        (pd as PlanetData).seed = Random.Range(0, int.MaxValue);
                    }
                }
                gameData.SetSectorData(newSectorData);

                lastVec = currVec;
                ++sectorCount;
                if (sectorCount >= mainBranchLength)
                {
                    break;
                }
            }
        }

        Manager<GameManager>.Instance.LoadFromData(gameData);
        MoveNext();
    }
}
