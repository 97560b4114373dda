/*
 * On each slow tick, tries to spawn one weighted random encounter at a random planet or warp nexus
 * in the player's sector, then advances. It returns and waits when the sector has no such spawn
 * points, or when Lumae ships outnumber the spawn points by more than one. The weighted selector
 * is built lazily from the encounter list on first use.
 */
using System.Collections.Generic;
using UnityEngine;

public class LumaeRandomSpawn : MissionNode
{
    public List<EncounterChoice> encounters;
    /// <summary>
    /// This field is not serialized, so the selector is rebuilt from encounters after loading.
    /// </summary>
    [System.NonSerialized]
    WeightedSelector<Encounter> encounterSelector;

    WeightedSelector<Encounter> Selector
    {
        get {
            if (encounterSelector == null)
            {
                encounterSelector = new WeightedSelector<Encounter>();
                foreach (EncounterChoice choice in encounters)
                {
                    if (choice.encounter == null)
                    {
                        // An entry with a null encounter supplies the selector's default frequency
                        // instead of a weighted element.
                        encounterSelector.SetDefaultFrequency(choice.frequency);
                    }
                    else
                    {
                        encounterSelector[choice.encounter] = choice.frequency;
                    }
                }
            }
            return encounterSelector;
        }
    }

    public override void SlowUpdate()
    {
        base.SlowUpdate();

        // Collect valid spawn points
        List<PersistentObject> spawnPoints = new List<PersistentObject>();
        foreach (Transform child in GameWorld.PlayerSector.transform)
        {
            PersistentObject persistent = child.GetComponent<PersistentObject>();
            if (persistent is Planet)
            {
                spawnPoints.Add(persistent);
            }
            if (persistent is WarpNexus)
            {
                spawnPoints.Add(persistent);
            }
        }
        if (spawnPoints.Count == 0)
        {
            return;
        }

        // Don't add ships if there are more than planets
        int lumaeCount = 0;
        foreach (Ship ship in GameWorld.ActiveShips)
        {
            if (ship.Owner.teamId == TeamId.LUMAE)
            {
                ++lumaeCount;
            }
        }
        // Example: with 3 spawn points, spawning goes ahead while there are up to 4 Lumae ships; 5
        // blocks it.
        if (lumaeCount > spawnPoints.Count + 1)
        {
            return;
        }

        // Spawn Lumae convoy
        Encounter encounter = Selector.ChooseElement();
        // A null choice spawns nothing, but the node still advances.
        if (encounter != null)
        {
            PersistentObject spawnPoint = spawnPoints[Random.Range(0, spawnPoints.Count)];
            encounter.SpawnEncounter(GameWorld.PlayerSector, spawnPoint);
        }

        MoveNext();
    }
}
