/*
 * Provides the shared toolkit for concrete universe generators, which implement CreateUniverse
 * from a seed and a GameData. Seeded helpers give uniform floats, Gaussian floats and in-place
 * list shuffles, so the same System.Random gives the same universe. PlaceAnomalies first resets
 * and tallies each sector's points of interest, then hands shuffled anomalies to shuffled planets.
 * PlaceProcedurals relies on those tallies to throttle placements in busy sectors, then forces in
 * any procedural still below its minimum count. Helpers also repair persistent ids and fill in
 * missing super coordinates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Abstract class for creating new universe generators. Can have separate implementations
/// for development or testing, or to support alternate creative settings.
/// </summary>
public abstract class UniverseGenerator : MonoBehaviour
{
    /// <summary>
    /// Exponent in the placement roll (1 - PoiDensity)^factor, divided by 3 for sectors without a
    /// nexus; a larger value makes the chance fall faster as a sector fills.
    /// </summary>
    public float poiControlFactor = 6;

    public abstract void CreateUniverse(int seed, GameData gameData);

    public static float Range(float min, float max, System.Random rand)
    {
        // Swapping lets callers pass the bounds in either order; with min 5 and max 2, a draw of
        // 0.5 gives 2 + 3 * 0.5 = 3.5.
        if(max < min)
        {
            float tmp = min;
            min = max;
            max = tmp;
        }
        float range = max - min;
        // NextDouble is in [0, 1), so the result is in [min, max) and equals min when the bounds
        // match.
        return min + (float)(range * rand.NextDouble());
    }

    public static float NormalDistribution(float mean, float stdDeviation, System.Random random)
    {
        // Box-Muller transform; 1 - NextDouble lies in (0, 1], which keeps Log(u1) finite.
        float u1 = (float)(1.0 - random.NextDouble());
        float u2 = (float)(1.0 - random.NextDouble());
        float randStdNormal = Mathf.Sqrt(-2f * Mathf.Log(u1)) *
                     Mathf.Sin(2f * Mathf.PI * u2);
        return mean + stdDeviation * randStdNormal;
    }

    // Fisher-Yates shuffle algorithm
    public static void Shuffle<T>(List<T> list, System.Random random)
    {
        int n = list.Count;
        while (n > 1)
        {
            // k is in [0, n), so an element may swap with itself; lists of zero or one element are
            // left unchanged.
            int k = random.Next(0, n) % n;
            n--;
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }

    public virtual bool ValidateUniverse(GameData gameData)
    {
        return true;
    }

    public static void ValidateIds(SectorData sectorData)
    {
        // Ids that name another sector are cleared and then regenerated, so every persistent ends
        // up with an id issued for this sector.
        foreach(var persistentData in sectorData.persistents)
        {
            if(persistentData.persistentId.Contains("sector_"))
            {
                int start = persistentData.persistentId.IndexOf("sector_");
                int end = persistentData.persistentId.IndexOf("::", start);
                // Takes the text from "sector_" up to the next "::"; for "sector_a::rock" inside
                // sector "sector_b" this gives "sector_a", which does not match, so the id is
                // reset.
                string existingSectorId = persistentData.persistentId.Substring(start, end - start);
                if(existingSectorId != sectorData.SectorId)
                {
                    persistentData.persistentId = string.Empty;
                }
            }

            if(string.IsNullOrEmpty(persistentData.persistentId))
            {
                persistentData.persistentId = PersistentObject.GenerateID(sectorData.SectorId, persistentData.prefabName);
            }
        }
    }

    protected List<PlanetAnomaly> GetShuffledAnomalies(System.Random random)
    {
        List<PlanetAnomaly> anomalyList = null;
        var minAnoms = new List<PlanetAnomaly>();
        var restAnoms = new List<PlanetAnomaly>();
        // The asset manager is initialised before allAnomalies is read.
        Manager<AssetManager>.Instance.Init();

        foreach(var anomaly in Manager<AssetManager>.Instance.allAnomalies)
        {
            if(!anomaly.procedural)
                continue;
            
            // Adds one copy per required occurrence of each procedural anomaly; with
            // minOccurrences 1 and maxOccurrences 3, one copy goes here and two go into the
            // optional block below.
            for(int i=0; i<anomaly.minOccurrences; i++)
            {
                minAnoms.Add(anomaly);
            }
        }
        Shuffle(minAnoms, random);

        foreach(var anomaly in Manager<AssetManager>.Instance.allAnomalies)
        {
            if(!anomaly.procedural)
                continue;
            
            for(int i=anomaly.minOccurrences; i<anomaly.maxOccurrences; i++)
            {
                restAnoms.Add(anomaly);
            }
        }
        Shuffle(restAnoms, random);

        anomalyList = new List<PlanetAnomaly>();
        // Required copies come before optional ones, so the placement loop offers every required
        // anomaly to the planets before any optional extra.
        anomalyList.AddRange(minAnoms);
        anomalyList.AddRange(restAnoms);

        return anomalyList;
    }

    protected void FixSuperCoordinates(GameData gameData)
    {
        foreach(var sectorData in gameData.sectors)
        {
            foreach(var pd in sectorData.persistents)
            {
                // Only missing or universe-less coordinates are rebuilt, from the sector's
                // universe and grid position plus the persistent's local x and z.
                if(pd.coordinates == null || string.IsNullOrEmpty(pd.coordinates.universe))
                    pd.coordinates = new SuperCoordinates(sectorData.universe, sectorData.ux, sectorData.uz, pd.x, pd.z);
            }
        }
    }

    protected int GetNeighborCount(GameData gameData, int ux, int uz, string universe)
    {
        int count = 0;

        // Scans the 3x3 block centred on (ux, uz), so the sector itself is counted when it exists
        // and the result is between 0 and 9.
        for (int x = ux - 1; x <= ux + 1; x++)
        {
            for (int z = uz - 1; z <= uz + 1; z++)
            {
                var neighborId = SectorData.GetSectorId(universe, x, z);
                var neighbor = gameData.GetSectorData(neighborId);
                if(neighbor != null)
                {
                    count++;
                }
            }
        }

        return count;
    }

    protected virtual void PlaceAnomalies(GameData gameData, System.Random random)
    {
        var anomalies = GetShuffledAnomalies(random);

        var anomToSector = new Dictionary<PlanetData, SectorData>();
        var validPlanets = new List<PlanetData>();


        int totalAnomalies = 0;
        foreach (var sector in gameData.sectors)
        {
            // Counters are reset so the totals below reflect only the current persistents.
            sector.pointsOfInterest = 0;
            sector.procThreatLevel = 0;
            // Count persistent points of interest and add to the sector
            foreach (var pd in sector.persistents)
            {
                if(pd == null)
                {
                    Debug.LogWarning("PersistentData was null");
                    continue;
                }

                var prefab = PersistentFactory.GetPrefab(pd.prefabName);
                if(prefab == null)
                {
                    Debug.LogWarning("No prefab: " + pd.prefabName);
                    continue;
                }
                // Only positive proceduralPOI values add to the sector's tally.
                if (prefab.proceduralPOI > 0)
                    sector.pointsOfInterest += prefab.proceduralPOI;

                if(pd is PlanetData planetData)
                {
                    // Every planet is mapped to its sector, but only planets in sectors that allow
                    // procedural content become candidates.
                    anomToSector[planetData] = sector;
                    if(sector.allowProcedural)
                        validPlanets.Add(planetData);

                    var anomaly = AnomalyManager.GetAnomaly(planetData.anomaly);
                    if(anomaly != null)
                    {
                        // A planet that already has an anomaly uses up one copy from the pool;
                        // Remove drops the first matching entry.
                        anomalies.Remove(anomaly);

                        if(anomaly.surfaceEncounter)
                        {
                            totalAnomalies++;
                        }
                        sector.pointsOfInterest += 1;
                    }
                }
            }
        }

        Shuffle(validPlanets, random);

        foreach(var anomaly in anomalies)
        {
            for(int vp = 0; vp < validPlanets.Count; vp++)
            {
                var planet = validPlanets[vp];
                var sector = anomToSector[planet];

                // With the default factor 6, a sector at density 0.5 gives 0.5^6 ≈ 0.016, but
                // without a nexus the factor is 2 and the chance is 0.25.
                float factor = poiControlFactor;
                if (!sector.HasNexus())
                {
                    factor /= 3;
                }

                // reduces the chance as the sector fills up, based on poiControlFactor
                float roll = Mathf.Pow((1 - sector.PoiDensity), factor);
                // A sector at or above full density gets no further anomalies.
                if(sector.PoiDensity >= 1f)
                    roll = 0;
                if (random.NextDouble() < roll)
                {
                    var planetPrefab = (Planet)PersistentFactory.GetPrefab(planet.prefabName);

                    // Only a planet that passes the roll and the anomaly's own check receives it;
                    // an anomaly that no planet accepts stays unplaced.
                    if(anomaly.IsValidForPlanet(sector, planet, planetPrefab))
                    {
                        planet.anomaly = anomaly.name;
                        if(!string.IsNullOrEmpty(anomaly.persistentId))
                        {
                            planet.isLandmark = true;
                            // An anomaly with its own persistent id marks the planet as a landmark
                            // and gives the planet that id.
                            planet.persistentId = anomaly.persistentId;
                         }
                        // The planet leaves the candidate list, and the break moves on to the next
                        // anomaly, so each pass gives at most one new anomaly to a planet and each
                        // anomaly to at most one planet.
                        validPlanets.RemoveAt(vp);

                        if(anomaly.surfaceEncounter)
                        {
                            totalAnomalies++;
                        }
                        sector.pointsOfInterest += 1;
                        break;
                    }
                }
            }
        }

        Debug.Log("Total anomalies: " + totalAnomalies);
        gameData.totalAnomalies = totalAnomalies;
    }

    protected virtual void PlaceProcedurals(GameData gameData, System.Random random)
    {
        // Shuffles a copy, so the order of gameData.sectors is left as it is.
        var sectors = new List<SectorData>(gameData.sectors);
        Shuffle(sectors, random);
        var procedurals = Manager<AssetManager>.Instance.allProceduralPlacements;
        foreach(var proc in procedurals)
        {
            if(proc == null)
            {
                Debug.LogWarning("Null proc");
                continue;
            }
            // Counters start from zero on every run because placements is incremented below.
            if(proc.placements > 0)
                proc.placements = 0;
        }

        var sectorsByPrefab = new Dictionary<string, GameSector>();
        foreach(var sector in AssetManager.AllSectors)
        {
            if(sector == null)
                continue;
            // Maps prefab names to sector assets; when names repeat, the later entry wins.
            sectorsByPrefab[sector.sectorPrefab] = sector;
        }

        // Sectors whose prefab has no asset are skipped here and again in the forced pass.
        foreach(var sector in sectors)
        {
            if(!sectorsByPrefab.ContainsKey(sector.sectorPrefab))
            {
                Debug.LogWarning("Missing sector prefab: " + sector.sectorPrefab);
                continue;
            }
            float factor = poiControlFactor;
            if (!sector.HasNexus())
            {
                factor /= 3;
            }

            if(sector.pointsOfInterest > 4 && sector.allowProcedural)
                Debug.Log($"{sector.sectorPrefab}: {sector.pointsOfInterest} density: {sector.PoiDensity}");
            var gs = sectorsByPrefab[sector.sectorPrefab];
            foreach(var proc in procedurals)
            {
                // Reduce the chance to place things as the sectors get full
                float roll = Mathf.Pow((1 - sector.PoiDensity), factor);
                if(sector.PoiDensity >= 1f)
                    roll = 0;

                if (random.NextDouble() < roll && proc.IsValidForSector(gs, sector))
                {
                    bool placed = proc.TryPlaceInSector(gs, sector, random);
                    if(placed)
                        proc.placements++;
                }
            }
        }

        // Look for unplaced procedurals and force them in
        var unplacedList = new List<ProceduralPlacement>();
        foreach(var proc in procedurals)
        {
            if(proc.placements < proc.minPlacements)
            {
                // The list holds one entry per missing placement; minPlacements 3 with placements
                // 1 adds two entries.
                int count = proc.minPlacements - proc.placements;
                for(int i=0; i<count; i++)
                {
                    unplacedList.Add(proc);
                }
            }
        }

        if(unplacedList.Count > 0)
        {
            Debug.Log("There were " + unplacedList.Count + " unplaced procedurals");
            foreach(var proc in unplacedList)
            {
                // Sorting unplaced by poiDensity so we get the emptiest sectors first
                sectors.Sort((x, y) => x.PoiDensity.CompareTo(y.PoiDensity));
                foreach(var sector in sectors)
                {
                    if(!sectorsByPrefab.TryGetValue(sector.sectorPrefab, out var gs))
                        continue;
                    if (proc.IsValidForSector(gs, sector))
                    {
                        bool placed = proc.TryPlaceInSector(gs, sector, random);
                        if(placed)
                        {
                            proc.placements++;
                            // Stops at the first sector where placement succeeds, so each entry
                            // adds at most one placement.
                            break;
                        }
                    }
                }
            }
            // Report the placements again
            foreach(var proc in unplacedList)
            {
                // A procedural with several missing placements has several entries, so its error
                // can be logged more than once.
                if(proc.placements < proc.minPlacements)
                {
                    Debug.LogError("Failed to place sufficient " + proc);
                }
            }
        }
    }
}

/// <summary>
/// Pairs a list of error messages with a float score.
/// </summary>
public class UniverseValidation
{
    public List<string> errors = new List<string>();
    public float score;
}
