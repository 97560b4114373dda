using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A group of ships that appears together for one team. SpawnEncounter creates every ship from its
/// persistent prefab (GameWorld.SpawnPersistent) in the given sector, gives it the encounter's
/// team and places the group spawnDistance away from the location, in a random direction, the
/// ships spacing apart. Named by its asset name (EncounterManager.GetEncounter).
/// </summary>
[CreateAssetMenu(fileName = "Encounter", menuName = "Encounter")]
public class Encounter : ScriptableObject
{
    public TeamId teamId;
    /// <summary>
    /// Ship prefabs, each listed in PersistentFactory (AssetManager.allPersistents).
    /// </summary>
    public List<Ship> ships = new List<Ship>();
    /// <summary>
    /// Weight among the encounters of its team in random sector encounters; 0 keeps it out of them
    /// (spawned only by name or by reference).
    /// </summary>
    public int frequency = 1;
    public float spawnDistance = 100f;
    public float spacing = 20f;

    public TeamId TeamId
    {
        get { return teamId; }
    }

    /// <summary>
    /// The summed threat of the ship prefabs (Ship.threatModel).
    /// </summary>
    public float ThreatLevel
    {
        get
        {
            float threat = 0f;
            if (ships != null)
            {
                foreach (Ship ship in ships)
                {
                    if (ship != null)
                    {
                        threat += ship.threatModel;
                    }
                }
            }
            return threat;
        }
    }

    /// <summary>
    /// Creates the ships near location (its sector's centre, or the origin, without one) and returns
    /// them; ships whose prefab is missing are left out with an error.
    /// </summary>
    public List<PersistentObject> SpawnEncounter(GameSector sector, PersistentObject location)
    {
        List<PersistentObject> spawned = new List<PersistentObject>();
        if (ships == null || ships.Count == 0)
        {
            return spawned;
        }

        Vector3 origin = Vector3.zero;
        if (location != null)
        {
            origin = location.Position;
        }
        else if (sector != null)
        {
            origin = sector.transform.position;
        }

        float angle = Random.Range(0f, Mathf.PI * 2f);
        Vector3 outward = new Vector3(Mathf.Cos(angle), 0f, Mathf.Sin(angle));
        Vector3 across = new Vector3(-outward.z, 0f, outward.x);
        Vector3 center = origin + outward * spawnDistance;
        center.y = 0f;

        for (int i = 0; i < ships.Count; i++)
        {
            Ship prefab = ships[i];
            if (prefab == null)
            {
                continue;
            }

            string prefabName = string.IsNullOrEmpty(prefab.prefabName) ? prefab.name : prefab.prefabName;
            PersistentObject persistent = GameWorld.SpawnPersistent(prefabName, sector, null);
            if (persistent == null)
            {
                continue;
            }

            // A line across the way out, centred on the group's spot: 0, +1, -1, +2, -2 ... places.
            int place = (i + 1) / 2;
            float side = (i % 2 == 1) ? 1f : -1f;
            Vector3 position = center + across * (place * side * spacing);
            persistent.transform.position = position;
            persistent.transform.rotation = Quaternion.LookRotation(outward);

            Owner owner = persistent.GetComponent<Owner>();
            if (owner == null)
            {
                owner = persistent.gameObject.AddComponent<Owner>();
            }
            owner.teamId = teamId;

            spawned.Add(persistent);
        }

        return spawned;
    }
}
