using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// This class is used to store our planetary anomaly data
/// </summary>
[CreateAssetMenu(fileName = "Planet Anomaly", menuName = "Planet Anomaly")]
public class PlanetAnomaly : ScriptableObject
{
    public Discovery scanDiscovery;

    public bool surfaceEncounter;
    public int minOccurrences = 1;
    public int maxOccurrences = 1;

    public Sprite image;

    public Lore secretLocation;

    public bool procedural;

    public string persistentId;

    public PlanetEnvironment environment;
    public List<ProceduralConstraint> constraints;

    /// <summary>
    /// Work out the id of the anomaly
    /// </summary>
    public string Id
    {
        get
        {
            // The Id is the asset name with a prefix, e.g. "Ruins" becomes "ANOMALY::Ruins".
            return "ANOMALY::" + name;
        }
    }


    /// <summary>
    /// Can this anomaly be used for this planet in this sector?
    /// </summary>
    /// <param name="sectorData"></param>
    /// <param name="planetData"></param>
    /// <param name="planetPrefab"></param>
    /// <returns></returns>
    public bool IsValidForPlanet(SectorData sectorData, PlanetData planetData, Planet planetPrefab)
    {
        // if there is anomaly data already set, invalidate
        if(!string.IsNullOrEmpty(planetData.anomaly))
        {
            // A planet holds at most one anomaly, so any non-empty anomaly entry rules it out.
            return false;
        }

        // check the planet environment is among the preferred
        // for this anomaly            
        if (!planetPrefab.environments.Contains(environment))
        {
            // The anomaly's single environment must be one of the prefab's environments.
            return false;
        }

        // finally, re-run the rule checks we did as part of the procedural
        // generation
        foreach (ProceduralConstraint constraint in constraints)
        {
            // Every constraint must pass; an empty list adds no restriction.
            if (!constraint.IsValidPlacement(sectorData, planetData))
            {
                return false;
            }
        }

        return true;
    }
}
