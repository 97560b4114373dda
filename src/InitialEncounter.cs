using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A sector's encounter placed when the universe is made (EncounterPlacement) or by hand in a sector
/// prefab: on its first update in the world it spawns one of its encounters, chosen by weight, at
/// its own place and then leaves the world, so it spawns only once. Until then SectorEncounters
/// counts its average threat.
/// </summary>
public class InitialEncounter : PersistentObject
{
    /// <summary>
    /// The encounters it may spawn, by EncounterManager name and weight.
    /// </summary>
    public List<EncounterEntry> encounters = new List<EncounterEntry>();

    /// <summary>
    /// Threat of its encounters, averaged by weight; zero when none is known.
    /// </summary>
    public float GetAverageThreat()
    {
        if (encounters == null || !Manager<EncounterManager>.Exists)
        {
            return 0f;
        }

        float threat = 0f;
        float weights = 0f;
        foreach (EncounterEntry entry in encounters)
        {
            if (entry == null || entry.frequency <= 0)
            {
                continue;
            }
            Encounter encounter = EncounterManager.GetEncounter(entry.encounterName);
            if (encounter == null)
            {
                continue;
            }
            threat += encounter.ThreatLevel * entry.frequency;
            weights += entry.frequency;
        }

        return weights > 0f ? threat / weights : 0f;
    }

    protected override void FirstUpdate()
    {
        base.FirstUpdate();

        if (Manager<EncounterManager>.Exists && encounters != null)
        {
            WeightedSelector<Encounter> selector = new WeightedSelector<Encounter>();
            foreach (EncounterEntry entry in encounters)
            {
                if (entry == null)
                {
                    continue;
                }
                Encounter encounter = EncounterManager.GetEncounter(entry.encounterName);
                if (encounter == null)
                {
                    Debug.LogWarning(name + ": no encounter '" + entry.encounterName + "'");
                    continue;
                }
                selector[encounter] = entry.frequency;
            }

            Encounter chosen = selector.ChooseElement();
            if (chosen != null)
            {
                chosen.SpawnEncounter(Sector, this);
            }
        }
        else
        {
            Debug.LogWarning(name + ": no EncounterManager to spawn from");
        }

        Kill();
    }

    public override PersistentData GetSaveData()
    {
        InitialEncounterData data = new InitialEncounterData();
        PopulateDefaultSave(data);
        data.encounters = encounters != null ? new List<EncounterEntry>(encounters) : new List<EncounterEntry>();
        return data;
    }

    public override void LoadFromData(PersistentData data)
    {
        base.LoadFromData(data);

        InitialEncounterData encounterData = data as InitialEncounterData;
        if (encounterData != null && encounterData.encounters != null)
        {
            encounters = new List<EncounterEntry>(encounterData.encounters);
        }
    }
}
