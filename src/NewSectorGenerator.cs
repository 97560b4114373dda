/*
 * Turns GameSector assets into SectorData holding a star and bodies on rings around it.
 * GenerateSector keeps a sector's authored content; when the asset allows procedural content, it
 * adds a star if one is missing and fills empty rings. GenerateRandomSector empties an asset's
 * save data and builds everything fresh. Both rely on GenerateStar, which picks a star prefab by
 * weight and offsets it from the origin, and on GenerateOrbits, which walks 16 rings outward. For
 * each ring, GenerateOrbits decides whether to place a body, tries positions through
 * TryGenerateOrbit, and picks the prefab from an inner, middle or outer pool through
 * ChooseOrbital. All draws come from the caller's System.Random.
 */
using System.Collections.Generic;
using UnityEngine;

public class NewSectorGenerator : MonoBehaviour
{
    /// <summary>
    /// Minimum XZ spacing between any two persistents, and the width of one ring slot when existing
    /// planets are mapped to rings.
    /// </summary>
    public const float CLOSEST = 150f;
    /// <summary>
    /// Used in the ring placement falloff: at 9 planets the placement probability reaches zero, and
    /// above 9 it turns negative, so no further ring can pass the roll.
    /// </summary>
    public const int MAX_PLANETS = 9;

    /// <summary>
    /// Radius of the disc around the sector origin in which the star is placed.
    /// </summary>
    public float maxStarOffset = 1000f;

    /// <summary>
    /// Weighted pools are turned into selectors lazily and then cached, so edits to these lists
    /// after first use are not picked up.
    /// </summary>
    public List<PersistentFrequency> stars;
    public List<PersistentFrequency> innerOrbits;
    public List<PersistentFrequency> middleOrbits;
    public List<PersistentFrequency> outerOrbits;

    private PersistentSelector innerSelector;
    private PersistentSelector middleSelector;
    private PersistentSelector outerSelector;

    private PersistentSelector _starSelector;

    private PersistentSelector StarSelector
    {
        get
        {
            if (_starSelector == null)
            {
                _starSelector = PersistentSelector.FromList(stars);
            }
            return _starSelector;
        }
    }

    /// <summary>
    /// Starts from the asset's save data and recounts planets from its persistents. Non-procedural
    /// sectors are returned with only that count refreshed. Otherwise a star is ensured and the
    /// empty rings are filled.
    /// </summary>
    public SectorData GenerateSector(GameSector sector, System.Random random)
    {
        SectorData sectorData = sector.GetSaveData();
        StarData starData = null;

        sectorData.planetCount = 0;

        foreach (PersistentData data in sectorData.persistents)
        {
            // The first star found counts as the sector's star; any later stars are ignored.
            if (data is StarData && starData == null)
            {
                starData = data as StarData;
            }

            if (data is PlanetData)
            {
                sectorData.planetCount++;
            }
        }

        if (sector.allowProcedural == false) return sectorData;

        if (starData == null)
        {
            starData = GenerateStar(sector, random);
            if (starData != null) sectorData.persistents.Add(starData);
        }

        // Without a star, no orbits are generated and the sector is returned as it is.
        if (starData == null)
        {
            UnityEngine.Debug.LogWarning("Failed to generate star");
            return sectorData;
        }

        GenerateOrbits(sectorData, random);
        // A count outside 2..6 only logs a warning; the data is still returned.
        if (sectorData.planetCount < 2 || sectorData.planetCount > 6)
        {
            Debug.LogWarning(sectorData.sectorPrefab + " produced " + sectorData.planetCount +
                             " planets. Star type: " + starData.prefabName);
        }

        return sectorData;
    }

    /// <summary>
    /// Builds an entirely procedural sector from an asset's save data. Procedural content is forced
    /// on and all authored persistents are dropped before a new star and its orbits are generated.
    /// </summary>
    public SectorData GenerateRandomSector(GameSector baseSector, System.Random random)
    {
        SectorData sectorData = baseSector.GetSaveData();
        sectorData.allowProcedural = true;
        sectorData.persistents.Clear();

        StarData starData = null;
        starData = GenerateStar(baseSector, random);
        if (starData == null)
        {
            UnityEngine.Debug.LogWarning("Failed to generate star");
            return sectorData;
        }
        sectorData.persistents.Add(starData);

        GenerateOrbits(sectorData, random);
        if (sectorData.planetCount < 2 || sectorData.planetCount > 6)
        {
            Debug.LogWarning(sectorData.sectorPrefab + " produced " + sectorData.planetCount +
                             " planets. Star type: " + starData.prefabName);
        }

        return sectorData;
    }

    /// <summary>
    /// Fills ring slots outward from the star. Slots already holding an authored planet stay as
    /// they are, and every new body must keep CLOSEST distance from all existing persistents.
    /// </summary>
    private void GenerateOrbits(SectorData sectorData, System.Random random)
    {
        if (sectorData == null) return;

        StarData starData = null;
        int maxRadii = 16;
        // One entry per ring; a non-null entry marks the ring as taken.
        PersistentData[] orbitAt = new PersistentData[maxRadii];

        foreach (PersistentData data in sectorData.persistents)
        {
            if (data is StarData && starData == null)
            {
                starData = data as StarData;
                break;
            }
        }

        if (starData == null)
        {
            Debug.LogWarning("No star, can't generate orbits");
            return;
        }

        // Existing planets are assigned to rings by distance from the star divided by CLOSEST. A
        // distance of 430 gives slot 2, while 3000 gives slot 20, which is clamped into the last
        // slot, 15.
        foreach (PersistentData data in sectorData.persistents)
        {
            if (data is PlanetData)
            {
                float dist = Mathf.Sqrt((starData.x - data.x) * (starData.x - data.x) + (starData.z - data.z) * (starData.z - data.z));
                int slot = (int)(dist / CLOSEST);
                if (slot < maxRadii)
                {
                    orbitAt[slot] = data;
                }
                else
                {
                    orbitAt[maxRadii - 1] = data;
                }
            }
        }

        // The star prefab's ProceduralStar supplies the ring spacing, the placement probability
        // and the orbit zone limits.
        PersistentObject starPrefab = PersistentFactory.GetPrefab(starData.prefabName);
        if (starPrefab == null)
        {
            Debug.LogWarning("Unable to find prefab '" + starData.prefabName + "'");
            return;
        }
        ProceduralStar procStar = starPrefab.GetComponent<ProceduralStar>();
        if (procStar == null)
        {
            Debug.Log(starPrefab + " should have a ProceduralStar component");
            return;
        }

        float angleOffset = (float)random.NextDouble() * Mathf.PI * 2f;
        float ringDist = 0f;

        for (int i = 0; i < maxRadii; i++)
        {
            // Ring i has a radius between (i + 1) and (i + 2) times the spacing. With spacing 100,
            // ring 0 falls between 100 and 200.
            ringDist = (float)((i + 1) * procStar.orbitSpacing + random.NextDouble() * procStar.orbitSpacing);
            // The angle advances on every ring, including rings that end up skipped, so
            // neighbouring bodies do not line up.
            angleOffset += UniverseGenerator.Range(-1.2f, 2.5f, random);
            // The placement chance drops steeply as planets accumulate. With orbitProbability 0.5
            // and 3 planets, the chance is 0.5 * (1 - 3/9)^3, about 0.148.
            float prob = procStar.orbitProbability * Mathf.Pow(1f - sectorData.planetCount / (float)MAX_PLANETS, 3f);
            if (random.NextDouble() > prob)
            {
                continue;
            }
            PersistentData placed = null;
            // Taken rings are checked after the probability roll, so the roll's draw is consumed
            // either way.
            if (orbitAt[i] != null) continue;
            // Up to five attempts, each moving the angle by at most 200 / ringDist radians, an arc
            // of at most 200 units along the ring.
            for (int j = 0; placed == null && j < 5f; j++)
            {
                placed = TryGenerateOrbit(sectorData, procStar, starData, angleOffset, ringDist, random);

                angleOffset += (float)(random.NextDouble() * 200f) / ringDist;
            }
            if (placed != null)
            {
                orbitAt[i] = placed;
                sectorData.persistents.Add(placed);
                // Only planets raise planetCount; other bodies still take up their ring slot.
                if (placed is PlanetData)
                {
                    sectorData.planetCount++;
                }
            }
        }
    }

    /// <summary>
    /// Compares squared XZ distances against range squared to avoid a square root. The star is
    /// included, and a body exactly at range does not count as near.
    /// </summary>
    private bool PersistentNear(SectorData sectorData, Vector3 position, float range)
    {
        float sqr = range * range;
        foreach (PersistentData data in sectorData.persistents)
        {
            float dist = (data.x - position.x) * (data.x - position.x) + (data.z - position.z) * (data.z - position.z);
            if (dist < sqr)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Picks a weighted star prefab, builds its data through ProceduralStar, and then places the
    /// star at a random point within maxStarOffset of the origin.
    /// </summary>
    private StarData GenerateStar(GameSector sector, System.Random random)
    {
        StarData data = null;

        PersistentObject star = StarSelector.ChooseElement(random.NextDouble());
        if (star == null)
        {
            Debug.LogWarning("Unable choose star from PersistentSelector");
        }
        else
        {
            ProceduralStar proc = star.GetComponent<ProceduralStar>();
            if (proc == null)
            {
                Debug.LogWarning("Expected star to have ProceduralStar component");
            }
            else
            {
                data = proc.GeneratePersistent(random) as StarData;
            }
        }

        if (data != null)
        {
            // The radius is uniform rather than uniform by area, so stars land more often near the
            // centre.
            float dist = (float)(random.NextDouble() * maxStarOffset);
            float angle = (float)(random.NextDouble() * Mathf.PI * 2.0);

            data.x = Mathf.Cos(angle) * dist;
            data.z = Mathf.Sin(angle) * dist;

            // Adds the difference of two draws in [0, 2), giving a triangular spread over (-2, 2)
            // centred on 0.
            data.baseVisibility += (float)(-(random.NextDouble() * 2.0) + random.NextDouble() * 2.0);
        }

        return data;
    }

    /// <summary>
    /// Returns null when the candidate position falls outside the ±2000 square, lies within CLOSEST
    /// of any persistent, or has no usable orbital prefab. Otherwise it builds data for the chosen
    /// prefab at that position.
    /// </summary>
    private PersistentData TryGenerateOrbit(SectorData sectorData, ProceduralStar procStar, PersistentData starData, float angle, float dist, System.Random random)
    {
        PersistentData returnData = null;

        // The angle is negated when computing the position.
        float x = starData.x + Mathf.Cos(-angle) * dist;
        float z = starData.z + Mathf.Sin(-angle) * dist;

        if (x > 2000f) return null;
        if (z > 2000f) return null;
        if (x < -2000f) return null;
        if (z < -2000f) return null;

        Vector3 orbitPos = new Vector3(x, 0f, z);
        if (PersistentNear(sectorData, orbitPos, CLOSEST))
        {
            return null;
        }

        PersistentObject orbit = ChooseOrbital(procStar, dist, random);
        if (orbit == null)
        {
            return null;
        }

        ProceduralPersistent procOrbit = orbit.GetComponent<ProceduralPersistent>();
        if (procOrbit == null)
        {
            Debug.Log(orbit + " was expected to have a ProceduralPersistent");
            return null;
        }

        returnData = procOrbit.GeneratePersistent(random);
        // The id is built from the sector id and the prefab name.
        returnData.persistentId = PersistentObject.GenerateID(sectorData.SectorId, returnData.prefabName);
        returnData.x = x;
        returnData.z = z;

        // When the body has an Orbit sub-record, it is linked to the star's id along with the
        // angle and distance used here.
        OrbitData orbitData = (OrbitData) returnData.FindData("Orbit");
        if (orbitData != null)
        {
            orbitData.orbittedId = starData.persistentId;
            orbitData.angle = angle;
            orbitData.distance = dist;
        }

        return returnData;
    }

    /// <summary>
    /// Picks the pool by distance from the star. With the default limits of 300 and 600, a distance
    /// of 250 uses the inner pool, 450 the middle pool and 700 the outer pool; exactly 300 stays
    /// inner. Each selector is built the first time it is needed.
    /// </summary>
    public PersistentObject ChooseOrbital(ProceduralStar procStar, float distance, System.Random random)
    {
        if (innerSelector == null)
        {
            innerSelector = PersistentSelector.FromList(innerOrbits);
        }

        WeightedSelector<PersistentObject> selector = innerSelector;
        if (distance > procStar.startMiddleOrbit)
        {
            if (middleSelector == null)
            {
                middleSelector = PersistentSelector.FromList(middleOrbits);
            }

            selector = middleSelector;
        }

        if (distance > procStar.startOuterOrbit)
        {
            if (outerSelector == null)
            {
                outerSelector = PersistentSelector.FromList(outerOrbits);
            }

            selector = outerSelector;
        }

        return selector.ChooseElement(random.NextDouble());
    }
}
