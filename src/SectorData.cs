/*
 * Serializable snapshots of one sector and of a team's strength in it, written by
 * GameSector.GetSaveData and applied by GameSector.LoadFromData. Fields marked NonSerialized are
 * skipped when saving.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
public class TeamStrength
{
    public TeamId teamId;
    public float strength;
}

[System.Serializable]
public class SectorData {
    public string universe;
    public int ux;
    public int uz;
    public string region;
    public bool allowProcedural;
    public string sectorPrefab;
    
    public bool initialSpawn;

    public float lastSpawnCheck;
    public int wanderingEncounters;

    
    public MusicState unexploredOverride = MusicState.Unset;
    public MusicState exploredOverride = MusicState.Unset;
    public MusicState threatOverride = MusicState.Unset;

    public List<TeamStrength> teamStrengths;
    public float maxThreat;
    public int maxRolls;
    public float noEncounterChance;
    public float lastEncounterTime;

    [System.NonSerialized] public int planetCount;
    [System.NonSerialized] public float pointsOfInterest;
    [System.NonSerialized] public float procThreatLevel;

    public float encounterPeriod = 30f;
    
    public List<PersistentData> persistents = new List<PersistentData>();

    public static string GetSectorId(string universe, int ux, int uz)
    {
        return $"sector_{universe}_{ux}_{uz}";
    }
    
    /// <summary>
    /// Same format as GameSector's SectorId, with uz in the place of coord.y.
    /// </summary>
    public string SectorId => $"sector_{universe}_{ux}_{uz}";
    /// <summary>
    /// Average points of interest per planet; for example, 6 over 3 planets gives 2, and zero
    /// planets gives 0 instead of dividing.
    /// </summary>
    public float PoiDensity => planetCount == 0 ? 0 : pointsOfInterest / (float)planetCount;

    /// <summary>
    /// Returns the first StarData in list order, or null when the sector has none.
    /// </summary>
    public StarData GetPrimaryStar()
    {
        foreach (var data in persistents)
        {
            if (data is StarData)
            {
                return data as StarData;
            }   
        }

        return null;
    }

    public bool HasNexus()
    {
        foreach (var data in persistents)
        {
            if (data is WarpNexusData)
            {
                return true;
            }   
        }

        return false;
    }
}
