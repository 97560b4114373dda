/*
 * Generates a universe from a seed: a start sector, then a spiral of procedural sectors spreading
 * out from it, each built by the NewSectorGenerator on the same object. Once the sectors are
 * stored, ConnectSectors joins each consecutive pair in gameData.sectors with a linked pair of
 * warp nexus objects. PlaceGateways then drops a gateway into the first sector and then every few
 * sectors. One System.Random, seeded once, is passed through every step in this order.
 */
using System.Diagnostics;
using System.Collections.Generic;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Random = System.Random;

public class RhoUniverseGenerator : UniverseGenerator
{
    public WarpNexus warpNexusPrefab;
    public WarpNexus gatewayPrefab;
    public GameSector startSector;
    public GameSector proceduralSector;
    public int mainBranchLength;
    public float minSpacing = 2;
    public int minGatewayDist = 2;
    public int maxGatewayDist = 5;
    private NewSectorGenerator _sectorGenerator;

    /// <summary>
    /// Looked up once with GetComponent and cached, so a NewSectorGenerator must sit on the same
    /// GameObject.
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
    
    public override void CreateUniverse(int seed, GameData gameData)
    {
        Stopwatch stopWatch = new Stopwatch();
        stopWatch.Start();
        
        Debug.Log("Creating universe with seed " + seed);
        Random random = new System.Random(seed);
        
        // First create the start sector
        SectorData sdStart = SectorGenerator.GenerateSector(startSector, random);
        gameData.SetSectorData(sdStart);

        float angle = 0;
        float rad = 5;
        int count = 0;
        Vector2 lastSector = new Vector2(sdStart.ux, sdStart.uz);
        
        // Procedurally generate a main narrative line
        for (int i = 0; i < 1000; i++)
        {
            // rad grows by 0.5 each step and angle by 3.14 / rad, so the angular step shrinks as
            // the spiral widens; the first step with rad 5.5 is about 0.57 radians.
            rad += 0.5f;
            angle += 3.14f / rad;

            // The jitter comes from the seeded source too, so a seed gives the same sector positions.
            float err = Range(-minSpacing, minSpacing, random);
            
            // Casting to int truncates toward zero, so candidates land on whole sector
            // coordinates.
            int x = (int)(sdStart.ux + Mathf.Cos(angle) * (rad + err));
            int z = (int)(sdStart.uz + Mathf.Sin(angle) * (rad + err));
            
            Vector2 candidate = new Vector2(x, z);
            // Only the last accepted sector is checked against minSpacing, not every earlier one.
            if (Vector2.Distance(candidate, lastSector) < minSpacing)
            {
                continue; // Try another one
            }
            
            SectorData sector = SectorGenerator.GenerateSector(proceduralSector, random);
            sector.ux = x;
            sector.uz = z;
            ValidateIds(sector);
            gameData.SetSectorData(sector);
            lastSector = candidate;
            
            // Up to mainBranchLength sectors are made; the loop also ends after 1000 tries, so
            // fewer may be made when many candidates are skipped.
            count += 1;
            if (count >= mainBranchLength)
                break;
        }
        
        ConnectSectors(gameData.sectors);
        
        PlaceGateways(gameData.sectors, random);
        
        stopWatch.Stop();
        Debug.Log("Universe creation took " + stopWatch.ElapsedMilliseconds + " ms");
    }

    /// <summary>
    /// Walks the list in order, and for each sector after the first adds an outbound nexus into it
    /// and an inbound nexus into the previous sector.
    /// </summary>
    private void ConnectSectors(List<SectorData> sectors)
    {
        SectorData lastSector = null;
        foreach (var sectorData in sectors)
        {
            if (lastSector != null)
            {
                Vector3 a = ChooseNexusLocation(sectorData, lastSector, false);
                Vector3 b = ChooseNexusLocation(lastSector, sectorData, true);
                
                // Create the nexus from last to current sector
                WarpNexusData outboundData = (warpNexusPrefab.GetSaveData() as WarpNexusData);
                outboundData.x = a.x;
                outboundData.z = a.z;
                outboundData.coordinates =
                    new SuperCoordinates(sectorData.universe, sectorData.ux, sectorData.uz, outboundData.x, outboundData.z);
                outboundData.isLandmark = true;
                // Each sector gets at most one outbound and one inbound nexus, so these ids stay
                // distinct as long as SectorId does.
                outboundData.persistentId = "Warp Nexus::" + sectorData.SectorId + "::outbound";
                sectorData.persistents.Add(outboundData);
                
                // Create the nexus from current to last sector
                WarpNexusData inboundData = (warpNexusPrefab.GetSaveData() as WarpNexusData);
                inboundData.x = b.x;
                inboundData.z = b.z;
                inboundData.coordinates =
                    new SuperCoordinates(lastSector.universe, lastSector.ux, lastSector.uz, inboundData.x, inboundData.z);
                inboundData.isLandmark = true;
                inboundData.persistentId = "Warp Nexus::" + lastSector.SectorId + "::inbound";
                
                // Link the two together
                outboundData.destinationId = inboundData.persistentId;
                inboundData.destinationId = outboundData.persistentId;
                
                lastSector.persistents.Add(inboundData);
            }

            lastSector = sectorData;
        }
    }

    /// <summary>
    /// The first sector in the list gets a gateway, since count and gatewayInterval both start at
    /// 0; the next gap is then drawn between minGatewayDist and maxGatewayDist and rounded.
    /// Example: a drawn 3 places gateways in sectors 0 and 3.
    /// </summary>
    private void PlaceGateways(List<SectorData> sectors, Random random)
    {
        int gatewayInterval = 0;
        int count = 0;
        foreach (var sector in sectors)
        {
            if (count == gatewayInterval)
            {
                PlaceGateway(sector, random);
                gatewayInterval = Mathf.RoundToInt(Range(minGatewayDist, maxGatewayDist, random));
                count = 0;                
            }

            count++;
        }
        
    }

    private void PlaceGateway(SectorData sector, Random random)
    {
        // Pick a planet to be near
        List<PlanetData> planetData = new List<PlanetData>();
        foreach (var sectorPersistent in sector.persistents)
        {
            if (sectorPersistent is PlanetData)
            {
                planetData.Add(sectorPersistent as PlanetData);
            }
        }

        // A sector with no planets gets its gateway at the sector origin.
        Vector3 loc = Vector3.zero;
        if (planetData.Count > 0)
        {
            // NextDouble is below 1, so the index stays under planetData.Count.
            int i = (int)(random.NextDouble() * planetData.Count);
            loc = new Vector3(planetData[i].x, 0, planetData[i].z);
            // The offset points any way round the planet, 100 units from it.
            float angle = (float)random.NextDouble() * Mathf.PI * 2f;
            loc.x += Mathf.Cos(angle) * 100f;
            loc.z += Mathf.Sin(angle) * 100f;
        }
        
        // Place in sector
        PersistentData persistent = gatewayPrefab.GetSaveData();
        persistent.coordinates = new SuperCoordinates(sector.universe, sector.ux, sector.uz, loc.x, loc.z);
        persistent.x = loc.x;
        persistent.z = loc.z;
        Debug.Log("Placing gateway at " + persistent.coordinates);
        sector.persistents.Add(persistent);
    }
    
    /// <summary>
    /// dir is the unit vector from the origin sector to the destination sector in universe
    /// coordinates, used as a direction inside the origin sector.
    /// </summary>
    private Vector3 ChooseNexusLocation(SectorData origin, SectorData destination, bool outbound)
    {
        // Get the direction values
        Vector3 dir = new Vector3(destination.ux - origin.ux, 0, destination.uz - origin.uz).normalized;
        
        // Get a planet in the current system closest to that
        float minPlanetAngle = Mathf.Infinity;
        PersistentData nearestPlanet = null;
        foreach (var persistent in origin.persistents)
        {
            if (persistent is PlanetData)
            {
                // Planet positions are normalized as directions from the sector origin, so the
                // planet whose bearing is closest in angle to dir wins, whatever its distance.
                var planetVec = new Vector3(persistent.x, 0, persistent.z).normalized;
                var planetAngle = Vector3.Angle(dir, planetVec);
                if (planetAngle < minPlanetAngle)
                {
                    minPlanetAngle = planetAngle;
                    nearestPlanet = persistent;
                }
            }
        }

        if (nearestPlanet != null)
        {
            Vector3 planetPos = new Vector3(nearestPlanet.x, 0, nearestPlanet.z);
            // The nexus goes halfway between the planet and the point 500 units out along dir;
            // with no planet it sits at that point.
            return (dir * 500.0f + planetPos) / 2.0f;
        }
        
        return dir * 500.0f;
    }
}
