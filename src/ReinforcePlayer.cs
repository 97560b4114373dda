/*
 * On each slow tick, counts the ships in the player's sector and finds the planet or warp nexus
 * nearest the player. If at least one Lumae ship is present and non-Lumae ships number fewer than
 * maxAllyShips, it picks one encounter at random. It spawns that encounter at the chosen point
 * only if it has ships and its team's disposition toward the player is at least 1. It advances in
 * every case.
 */
using System.Collections.Generic;
using UnityEngine;

public class ReinforcePlayer : MissionNode
{
    public List<Encounter> encounters;
    public int maxAllyShips = 8;

    public override void SlowUpdate()
    {
        int lumaeShips = 0;
        int otherShips = 0;
        PersistentObject spawnPoint = null;
        float spawnPointDistance = float.PositiveInfinity;

        foreach (Transform child in GameWorld.PlayerSector.transform)
        {
            PersistentObject persistent = child.GetComponent<PersistentObject>();
            Ship ship = persistent as Ship;
            if (ship != null)
            {
                if (ship.Owner.teamId == TeamId.LUMAE)
                {
                    ++lumaeShips;
                }
                else
                {
                    // Every ship whose owner is not Lumae is counted here.
                    ++otherShips;
                }
            }
            else if (persistent is Planet || persistent is WarpNexus)
            {
                float dist = Vector3.Distance(persistent .Position, Player.PlayerPosition);
                if (dist < spawnPointDistance)
                {
                    spawnPoint = persistent;
                    spawnPointDistance = dist;
                }
            }
        }

        if (spawnPoint != null && lumaeShips > 0 && otherShips < maxAllyShips)
        {
            // The integer overload of Random.Range excludes the maximum, so the index stays within
            // the list.
            Encounter encounter = encounters[Random.Range(0, encounters.Count)];
            if (encounter.ships.Count > 0 && TeamManager.GetDisposition(encounter.TeamId, TeamId.PLAYER) >= 1f)
            {
                encounter.SpawnEncounter(GameWorld.PlayerSector, spawnPoint);
            }
        }
        MoveNext();

        base.SlowUpdate();
    }
}
