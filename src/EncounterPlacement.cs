/*
 * Attaches an encounter next to a planet in a sector. IsValidForSector refuses when the
 * encounter's threat would push procThreatLevel above maxThreat. TryPlaceInSector walks the
 * sector's persistents and gives each planet a chance scaled by the encounter team's share of the
 * sector prefab's team strengths. The first planet that wins gets a new encounter at its position,
 * and the sector's threat and points of interest rise.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "EncounterPlacement", menuName = "Procedural/Encounter Placement")]
public class EncounterPlacement : ProceduralPlacement
{
    public InitialEncounter encounterPrefab;
    public Encounter encounter;

    public float baseProbability = 0.5f; // Probability to add to planets, scaled by team strength probability

    public override bool IsValidForSector(GameSector sectorPrefab, SectorData sectorData)
    {
        if (sectorData.maxThreat < sectorData.procThreatLevel + encounter.ThreatLevel)
        {
            return false;
        }
        return base.IsValidForSector(sectorPrefab, sectorData);
    }

    public override bool TryPlaceInSector(GameSector sectorPrefab, SectorData sectorData, System.Random random)
    {
        float teamStrength = 0f;
        float totalTeamStrength = 0f;
        foreach (var strength in sectorPrefab.SectorEncounters.teamStrengths)
        {
            if (strength.teamId == encounter.TeamId)
                teamStrength = strength.strength;

            totalTeamStrength += strength.strength;
        }

        // Example: base 0.5 with team strength 2 out of a total of 8 gives 0.5 * 0.25 = 0.125 per
        // planet; a team absent from the list gives 0.
        float prob = baseProbability * (teamStrength / totalTeamStrength);
        
        for (int i = 0; i < sectorData.persistents.Count; i++)
        {
            var persistent = sectorData.persistents[i];
            
            if (persistent is PlanetData && random.NextDouble() < prob)
            {
                PlaceAt(sectorData, persistent, random);
                return true;
            }
        }

        return false;
    }

    private void PlaceAt(SectorData sectorData, PersistentData planet, System.Random random)
    {
        sectorData.pointsOfInterest += 0.5f;
        // Raised here so later IsValidForSector calls count this encounter against maxThreat.
        sectorData.procThreatLevel += encounter.ThreatLevel;
        
        InitialEncounterData encounterData = encounterPrefab.GetSaveData() as InitialEncounterData;
        // The prefab's list is replaced so the placed encounter holds only this one entry.
        encounterData.encounters = new System.Collections.Generic.List<EncounterEntry>();
        
        EncounterEntry entry = new EncounterEntry();
        entry.encounterName = encounter.name;
        entry.frequency = 1;
        encounterData.encounters.Add(entry);

        encounterData.x = planet.x;
        encounterData.z = planet.z;
        encounterData.persistentId = string.Empty; // Let other code assign it
        
        sectorData.persistents.Add(encounterData);

        placements += 1;
    }
}
