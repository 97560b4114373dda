using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Knows every Encounter (encounters, by asset name), chooses a sector's random encounters by its
/// team strengths, and spawns encounters asked for by name (Lua SummonEncounter).
/// </summary>
public class EncounterManager : Manager<EncounterManager>
{
    public List<Encounter> encounters = new List<Encounter>();

    [System.NonSerialized]
    private Dictionary<string, Encounter> _lookup;

    public override void Init()
    {
        base.Init();
        _lookup = new Dictionary<string, Encounter>();
        if (encounters == null)
        {
            return;
        }
        foreach (Encounter encounter in encounters)
        {
            if (encounter == null)
            {
                continue;
            }
            if (_lookup.ContainsKey(encounter.name))
            {
                Debug.LogWarning("Duplicate encounter name: " + encounter.name);
            }
            _lookup[encounter.name] = encounter;
        }
    }

    /// <summary>
    /// The encounter of that asset name, or null.
    /// </summary>
    public static Encounter GetEncounter(string encounterName)
    {
        if (string.IsNullOrEmpty(encounterName))
        {
            return null;
        }
        if (Instance._lookup == null)
        {
            Instance.Init();
        }
        Encounter encounter;
        Instance._lookup.TryGetValue(encounterName, out encounter);
        return encounter;
    }

    /// <summary>
    /// Every encounter whose team has strength in the sector, weighted by that strength times the
    /// encounter's frequency (at least 1 when both are positive). Empty without a sector.
    /// </summary>
    public static WeightedSelector<Encounter> GetSectorEncounters(GameSector sector)
    {
        WeightedSelector<Encounter> selector = new WeightedSelector<Encounter>();
        if (sector == null || Instance.encounters == null)
        {
            return selector;
        }

        List<TeamStrength> strengths = sector.SectorEncounters.teamStrengths;
        if (strengths == null)
        {
            return selector;
        }

        foreach (Encounter encounter in Instance.encounters)
        {
            if (encounter == null || encounter.frequency <= 0)
            {
                continue;
            }

            float strength = 0f;
            foreach (TeamStrength teamStrength in strengths)
            {
                if (teamStrength != null && teamStrength.teamId == encounter.TeamId)
                {
                    strength += teamStrength.strength;
                }
            }

            if (strength > 0f)
            {
                selector[encounter] = System.Math.Max(1, Mathf.RoundToInt(strength * encounter.frequency));
            }
        }

        return selector;
    }

    /// <summary>
    /// Spawns the named encounter near the persistent with that id (the player ship when the id is
    /// empty), in its sector, after delay seconds of game time. Nothing happens, with a warning,
    /// when the encounter or the place cannot be found.
    /// </summary>
    public static void SpawnEncounterAt(string encounterName, string persistentLocation, float delay)
    {
        Encounter encounter = GetEncounter(encounterName);
        if (encounter == null)
        {
            Debug.LogWarning("No encounter '" + encounterName + "'");
            return;
        }

        if (delay > 0f)
        {
            Instance.StartCoroutine(Instance.SpawnLater(encounter, persistentLocation, delay));
        }
        else
        {
            Spawn(encounter, persistentLocation);
        }
    }

    private IEnumerator SpawnLater(Encounter encounter, string persistentLocation, float delay)
    {
        yield return new WaitForSeconds(delay);
        Spawn(encounter, persistentLocation);
    }

    private static void Spawn(Encounter encounter, string persistentLocation)
    {
        PersistentObject location;
        if (string.IsNullOrEmpty(persistentLocation))
        {
            location = Player.PlayerShip;
        }
        else
        {
            location = GameWorld.GetPersistent(persistentLocation);
        }

        if (location == null)
        {
            Debug.LogWarning("No place '" + persistentLocation + "' to spawn encounter " + encounter.name);
            return;
        }

        encounter.SpawnEncounter(location.Sector, location);
    }
}
