/*
 * Builds a seeded universe in stages. Each non-null sector asset is turned into sector data by the
 * NewSectorGenerator on the same object. Extra random sectors are then scattered into empty grid
 * cells around sectors that allow them. PlaceAnomalies, PlaceProcedurals and FixSuperCoordinates
 * run after that. Every random draw in creation comes from one System.Random, so the order of
 * these steps and of the sector list decides the result for a given seed. ValidateUniverse scans
 * the finished data, counting anomaly placements and points of interest, and reports failure when
 * the summed score is below 1.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Diagnostics;
using Sirenix.OdinInspector;
using Debug = UnityEngine.Debug;
using System.Text;

public class HybridUniverseGenerator : UniverseGenerator
{

    public WarpNexus warpNexusPrefab;

    /// <summary>
    /// Cap on how many random sectors AddFreeSectors adds across the whole universe. Zero or less
    /// adds none, because the budget check runs before the first sector is examined.
    /// </summary>
    public int maxFreeSectors;

    private NewSectorGenerator _sectorGenerator;

    /// <summary>
    /// Looks up the NewSectorGenerator on this GameObject on first use and caches it.
    /// </summary>
    private NewSectorGenerator SectorGenerator
    {
        get
        {
            if (_sectorGenerator == null)
            {
                _sectorGenerator = GetComponent<NewSectorGenerator>();
            }

            return _sectorGenerator;
        }
    }

    /// <summary>
    /// Inspector button that runs a full creation into a fresh GameData. It uses the seed from the
    /// start preferences, or a random one when randomSeed is set.
    /// </summary>
    [Button]
    public void SimulateUniverse()
    {
	    Manager<AssetManager>.Instance.DoAll();
        int seed = Manager<MetaManager>.Instance.gameCreator.startPrefs.seed;
        if (Manager<MetaManager>.Instance.gameCreator.startPrefs.randomSeed)
        {
            // The int overload of Random.Range excludes its upper bound, so the seed lies in 0 to
            // int.MaxValue - 1.
            seed = UnityEngine.Random.Range(0, int.MaxValue);
        }
        GameData gameData = new GameData();
        // The filled GameData is not kept after this call; only the log output of the run remains.
        CreateUniverse(seed, gameData);
    }

    public override void CreateUniverse(int seed, GameData gameData)
    {
        Stopwatch watch = new Stopwatch();
        watch.Start();

        Debug.Log("Creating universe with seed " + seed);
        // One generator is shared by every stage. The same seed with the same asset order
        // therefore reproduces the same sequence of draws.
        System.Random random = new System.Random(seed);

        foreach (GameSector sector in AssetManager.AllSectors)
        {
            if (sector == null)
            {
                UnityEngine.Debug.LogWarning("GameSector was null");
                // Null entries are skipped before any random draw, so they do not shift the draws
                // of later sectors.
                continue;
            }
            SectorData sectorData = SectorGenerator.GenerateSector(sector, random);
            gameData.SetSectorData(sectorData);
        }

        // Runs after every authored sector is stored, so the occupancy check in AddFreeSectors
        // sees all of them.
        AddFreeSectors(AssetManager.AllSectors, gameData, random);

        PlaceAnomalies(gameData, random);
        PlaceProcedurals(gameData, random);

        // Runs last, after all sectors, including free ones, have been added.
        FixSuperCoordinates(gameData);

        watch.Stop();
        UnityEngine.Debug.Log("Universe creation took " + watch.ElapsedMilliseconds + " ms");
    }

    /// <summary>
    /// Spends the maxFreeSectors budget on empty cells around sectors with a positive
    /// proceduralNeighborProbability. The sectors are shuffled first, so which sectors get to use
    /// the budget varies with the seed, and the caller's list keeps its order.
    /// </summary>
    private void AddFreeSectors(List<GameSector> sectors, GameData gameData, System.Random random)
    {
        int totalFree = 0;

        List<GameSector> shuffle = new List<GameSector>(sectors);
        Shuffle(shuffle, random);

        foreach (GameSector sector in shuffle)
        {
            if (totalFree >= maxFreeSectors)
            {
                break;
            }
            if (sector == null)
            {
                Debug.LogError("Null sector, skipping");
                continue;
            }
            if (sector.proceduralNeighborProbability > 0f)
            {
                // Scans a square of side 2 * maxNeighborDistance + 1 centred on the sector, with
                // coord.y used as the z axis. For example, distance 1 at (3,4) covers x 2..4 and z
                // 3..5, nine cells, including the sector's own cell, which is skipped because it
                // already has data.
                for (int x = sector.coord.x - sector.maxNeighborDistance; x <= sector.coord.x + sector.maxNeighborDistance; x++)
                {
                    for (int z = sector.coord.y - sector.maxNeighborDistance; z <= sector.coord.y + sector.maxNeighborDistance; z++)
                    {
                        string id = SectorData.GetSectorId(sector.universe, x, z);
                        SectorData data = gameData.GetSectorData(id);
                        // Occupied cells consume no random draw.
                        if (data != null) continue;

                        // Uses continue rather than break, so the remaining loops run out without
                        // drawing once the budget is spent.
                        if (totalFree >= maxFreeSectors) continue;

                        double result = random.NextDouble();
                        if (result < sector.proceduralNeighborProbability)
                        {
                            // The random draw has already been spent here. The cell is filled only
                            // when GetNeighborCount returns less than 2.
                            int neighbors = GetNeighborCount(gameData, x, z, sector.universe);
                            if (neighbors < 2)
                            {
                                SectorData sectorData = SectorGenerator.GenerateRandomSector(sector, random);
                                sectorData.ux = x;
                                sectorData.uz = z;
                                // Integer halving, so 5 rolls becomes 2. The threat ceiling is
                                // raised by half, for example 20 becomes 30.
                                sectorData.maxRolls /= 2;
                                sectorData.maxThreat *= 1.5f;
                                gameData.SetSectorData(sectorData);
                                totalFree++;
                            }
                        }
                    }
                }
            }
        }

        UnityEngine.Debug.Log("Added a total of " + totalFree + " free sectors");
    }

    /// <summary>
    /// Builds a score from the summed points of interest and checks each non-space anomaly's
    /// placement count against its min and max occurrences. Only the final score decides the return
    /// value.
    /// </summary>
    public override bool ValidateUniverse(GameData gameData)
    {
        UniverseValidation validation = new UniverseValidation();
        Dictionary<string, GameSector> sectorMap = new Dictionary<string, GameSector>();
        // Only non-space anomalies are tracked, each starting at zero, so an unplaced anomaly is
        // still checked against its minimum.
        Dictionary<PlanetAnomaly, int> anomalyMap = new Dictionary<PlanetAnomaly, int>();
        int surveyable = 0;

        StringBuilder builder = new StringBuilder();

        foreach (GameSector sector in AssetManager.AllSectors)
        {
            if (sector == null) continue;
            sectorMap[sector.name] = sector;
        }

        foreach (PlanetAnomaly anomaly in Manager<AssetManager>.Instance.allAnomalies)
        {
            if (anomaly.environment != PlanetEnvironment.SPACE)
            {
                anomalyMap[anomaly] = 0;
            }

	        // Counts surface-encounter anomalies of every environment, space ones included. The
	        // count is only logged.
	        if (anomaly.surfaceEncounter)
	        {
		        surveyable +=1;
	        }
        }



        int totalPlaced = 0;
        int uniquePlaced = 0;
        int totalPlanets = 0;
        float lowestPOI = Mathf.Infinity;
        float highestPOI = 0f;
        SectorData lowestSector = null;
        SectorData highestSector = null;

        foreach (SectorData sectorData in gameData.sectors)
        {
            ValidateIds(sectorData);
            foreach (PersistentData persistent in sectorData.persistents)
            {
                if (persistent is PlanetData)
                {
                    totalPlanets += 1;
                    PlanetData planetData = persistent as PlanetData;
                    PlanetAnomaly anomaly = AnomalyManager.GetAnomaly(planetData.anomaly);
                    if (anomaly != null)
                    {
                        anomalyMap[anomaly] += 1;
                        totalPlaced++;
                    }
                }
            }

            // A sector whose prefab name is not among the loaded sectors is skipped, as placement
            // skips it.
            if (!sectorMap.TryGetValue(sectorData.sectorPrefab, out GameSector sectorAsset)) continue;
            // A procedural sector below its asset's minPOI is reported as an error but does not
            // change the score.
            if (sectorData.pointsOfInterest < sectorAsset.minPOI && sectorAsset.allowProcedural)
            {
                string error = sectorData.SectorId + "(" + sectorAsset.name + ") had a poi level of " + sectorData.pointsOfInterest;
                validation.errors.Add(error);
                Debug.LogWarning(error);
            }

            // The lowest and highest trackers consider only sectors whose asset allows procedural
            // content.
            if (sectorData.pointsOfInterest < lowestPOI && sectorAsset.allowProcedural)
            {
                lowestPOI = sectorData.pointsOfInterest;
                lowestSector = sectorData;
            }

            if (sectorData.pointsOfInterest > highestPOI && sectorAsset.allowProcedural)
            {
                highestPOI = sectorData.pointsOfInterest;
                highestSector = sectorData;
            }

            // The score sums points of interest over every sector with a matching asset,
            // procedural or not.
            validation.score += sectorData.pointsOfInterest;
        }

        foreach (PlanetAnomaly anomaly in anomalyMap.Keys)
        {
            if (anomalyMap[anomaly] < anomaly.minOccurrences)
            {
                string error = "Fewer than " + anomaly.minOccurrences + " of " + anomaly;
                Debug.LogWarning(error);
                validation.errors.Add(error);
                // A missed minimum forces the score to zero after all sectors are summed, so the
                // universe fails validation.
                validation.score = 0f;
            }

            // Exceeding the maximum is only reported and leaves the score as it is.
            if (anomalyMap[anomaly] > anomaly.maxOccurrences)
            {
                string error = "More than " + anomaly.maxOccurrences + " of " + anomaly;
                Debug.LogWarning(error);
                validation.errors.Add(error);
            }

            if (anomalyMap[anomaly] > 0)
            {
                uniquePlaced++;
            }
        }

        Debug.Log("Total sectors: " + gameData.sectors.Count);
        Debug.Log("Total anomalies placed: " + totalPlaced);
        Debug.Log("Total planets: " + totalPlanets);
        if (lowestSector != null)
        {
            Debug.Log("Lowest POI: " + lowestPOI + " in " + lowestSector.sectorPrefab);
        }
        // highestSector is set whenever highestPOI has risen above its starting 0, so it is
        // non-null here.
        if (highestPOI > 3f)
        {
            Debug.Log("High poi: " + highestPOI + " in " + highestSector.sectorPrefab);
        }
        Debug.Log(uniquePlaced + " unique anomalies out of " + anomalyMap.Count);
	    Debug.Log(surveyable+ " possible surveyable");

	    // For example, a total of 0.8 points of interest across all sectors fails, as does any
	    // missed anomaly minimum.
	    if (validation.score < 1f)
        {
            return false;
        }

        return true;
    }

}
