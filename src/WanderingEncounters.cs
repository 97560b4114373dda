/*
 * A persistent object that keeps one wandering group alive around itself. About every delayCheck
 * seconds, it drops ids of spawned objects that no longer exist and re-marks the rest as
 * wandering. When none remain and the player is farther than minPlayerDist, it spawns a
 * weighted-random encounter at its own position. The tracked ids and minPlayerDist are saved and
 * restored through WanderingEncountersData.
 */
using System.Collections.Generic;
using UnityEngine;

public class WanderingEncounters : PersistentObject
{
    public float minPlayerDist;
    public float delayCheck = 10f;
    public List<EncounterChoice> encounters;

    private List<string> wanderingIds = new List<string>();
    private WeightedSelector<Encounter> encounterSelector;
    private float timer;

    protected override void Start()
    {
        base.Start();

        encounterSelector = new WeightedSelector<Encounter>();
        foreach (EncounterChoice choice in encounters)
        {
            if (choice.encounter != null)
            {
                // An entry with no encounter sets the selector's default frequency instead of
                // adding an element.
                encounterSelector[choice.encounter] = choice.frequency;
            }
            else
            {
                encounterSelector.SetDefaultFrequency(choice.frequency);
            }
        }
    }

    protected override void Update()
    {
        base.Update();
        // The timer resets to zero after each check, so time beyond delayCheck is not carried
        // over.
        if (timer < delayCheck)
        {
            timer += Time.deltaTime;
        }
        else
        {
            // Iterates backwards so that RemoveAt does not skip the next id.
            for (int i = wanderingIds.Count - 1; i >= 0; i--)
            {
                PersistentObject wander = GameWorld.GetPersistent(wanderingIds[i]);
                if (wander == null)
                {
                    wanderingIds.RemoveAt(i);
                    continue;
                }

                ShipAI ai = wander.GetComponent<ShipAI>();
                if (ai != null)
                {
                    ai.isWandering = true;
                }
            }

            if (wanderingIds.Count == 0)
            {
                float playerDist = Vector3.Distance(this.transform.position, Player.PlayerPosition);
                if (playerDist > minPlayerDist)
                {
                    Encounter encounter = encounterSelector.ChooseElement();
                    // A null pick spawns nothing, and the next check tries again.
                    if (encounter != null)
                    {
                        List<PersistentObject> objects = encounter.SpawnEncounter(this.Sector, this);
                        foreach (PersistentObject spawned in objects)
                        {
                            wanderingIds.Add(spawned.persistentId);
                        }
                    }
                }
            }
            timer = 0f;
        }
    }

    public override void LoadFromData(PersistentData data)
    {
        base.LoadFromData(data);

        WanderingEncountersData wanderingData = (WanderingEncountersData) data;
        // The list from the save data is assigned by reference rather than copied; GetSaveData
        // hands the live list back the same way.
        wanderingIds = wanderingData.wanderingIds;
        minPlayerDist = wanderingData.minPlayerDist;
    }

    public override PersistentData GetSaveData()
    {
        WanderingEncountersData data = new WanderingEncountersData();
        PopulateDefaultSave(data);
        data.wanderingIds = wanderingIds;
        data.minPlayerDist = minPlayerDist;
        return data;
    }
}

[System.Serializable]
public class WanderingEncountersData : PersistentData
{
    public float minPlayerDist;
    public List<string> wanderingIds;
}
