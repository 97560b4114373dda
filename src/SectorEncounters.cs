/*
 * Periodically tops up ship presence in a live sector. Schedule registers SlowUpdate with the task
 * manager. Once a full encounterPeriod has passed, SlowUpdate totals the threat of child ships and
 * initial encounters. If that total is at or below half the difficulty-scaled budget, it rolls
 * encounters from the sector's weighted pool toward a random threat target, then spawns them at
 * planets away from the player, up to MaxShips. hasUlooquo and shipCount are reset on each run and
 * then updated by ChooseEncounters and SpawnEncounters; hasUlooquo keeps a further ULOOQUO
 * encounter from being chosen once one is present.
 */
using System.Collections;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

public class SectorEncounters : MonoBehaviour
{

    /// <summary>
    /// Spawn planets closer than this to the player ship are rejected.
    /// </summary>
    public const float MIN_PLAYER_DIST = 150f;
    public int maxRolls = 10;
    public float encounterPeriod = 30f;
    public float maxThreat;
    /// <summary>
    /// Starts far in the past, so the first run passes the period check. At game time 0 with a
    /// period of 30, the run gets 33 rolls, capped by maxRolls.
    /// </summary>
    public float lastEncounterTime = -999f;
    public List<TeamStrength> teamStrengths;
    public float currentThreatLevel;

    [System.NonSerialized]
    private GameSector _sector;

    [System.NonSerialized]
    private WeightedSelector<Encounter> _encounterSelector;

    [System.NonSerialized]
    private List<PersistentObject> spawnLocations;

    [System.NonSerialized]
    private bool _scheduled;

    [System.NonSerialized]
    private bool hasUlooquo;

    [System.NonSerialized]
    private int shipCount;

    /// <summary>
    /// Zero means not yet computed; see MaxShips.
    /// </summary>
    [System.NonSerialized]
    private int _maxShips;

    public GameSector Sector
    {
        get
        {
            if (_sector == null)
            {
                _sector = GetComponent<GameSector>();
            }

            return _sector;
        }
    }

    /// <summary>
    /// One ship plus two per planet child, computed once and cached. Three planets give 7.
    /// </summary>
    public int MaxShips
    {
        get
        {
            if (_maxShips == 0)
            {
                _maxShips = 1;
                foreach (Transform child in this.transform)
                {
                    if (child.GetComponent<Planet>() != null)
                    {
                        _maxShips += 2;
                    }
                }
            }

            return _maxShips;
        }
    }

    /// <summary>
    /// Scales maxThreat by difficulty to the power 0.33. For example, maxThreat 20 at difficulty 8
    /// gives about 20 * 1.99 = 39.7.
    /// </summary>
    public float DifficultyThreat
    {
        get { return maxThreat * Mathf.Pow(GameManager.Difficulty, 0.33f); }
    }

    public void Schedule()
    {
        if (_scheduled == false)
        {
            GameTaskManager.ScheduleTask(SlowUpdate, 5f, 0.75f, 2f);
        }
        else
        {
            Debug.LogWarning(this + " has already scheduled its slowupdate");
        }
    }

    /// <summary>
    /// Only Planet children serve as spawn points. The list is built on the first SlowUpdate and
    /// not refreshed afterwards.
    /// </summary>
    private void FindSpawnLocations()
    {
        spawnLocations = new List<PersistentObject>();
        foreach (Transform child in this.transform)
        {
            PersistentObject persistent = child.GetComponent<PersistentObject>();
            if (persistent is Planet)
            {
                spawnLocations.Add(persistent);
            }
        }
    }

    private IEnumerable SlowUpdate()
    {
        // Too soon since the last encounter, so nothing is done this run.
        if (lastEncounterTime + encounterPeriod > GameManager.GameTime)
        {
            yield break;
        }

        if (spawnLocations == null)
        {
            FindSpawnLocations();
        }

        if (_encounterSelector == null)
        {
            _encounterSelector = EncounterManager.GetSectorEncounters(Sector);
        }

        currentThreatLevel = 0f;
        shipCount = 0;
        hasUlooquo = false;

        foreach (Transform child in this.transform)
        {
            Ship ship = child.GetComponent<Ship>();
            if (ship != null)
            {
                currentThreatLevel += GetShipThreat(ship);
                if (ship.Owner.teamId == TeamId.ULOOQUO)
                {
                    hasUlooquo = true;
                }
                shipCount++;
            }

            InitialEncounter initEncounter = child.GetComponent<InitialEncounter>();
            if (initEncounter != null)
            {
                currentThreatLevel += initEncounter.GetAverageThreat();
            }
        }

        // The sector is already busy enough; the timer restarts so another full period must pass.
        if (currentThreatLevel > DifficultyThreat * 0.5f)
        {
            lastEncounterTime = GameManager.GameTime;
            yield break;
        }

        // The spawn target lies between half and all of the remaining budget. With a budget of 40
        // and a current threat of 10, the target is between 15 and 30.
        float halfRange = (DifficultyThreat - currentThreatLevel) * 0.5f;
        float spawnThreat = halfRange + Random.Range(0f, halfRange);
        // One roll per full period elapsed, capped at maxRolls.
        int rolls = (int)((GameManager.GameTime - lastEncounterTime) / encounterPeriod);
        if (rolls > maxRolls)
        {
            rolls = maxRolls;
        }
        List<Encounter> encounters = ChooseEncounters(_encounterSelector, spawnThreat, rolls);
        currentThreatLevel += SpawnEncounters(encounters);
        lastEncounterTime = GameManager.GameTime;

        yield return null;
    }

    /// <summary>
    /// Threat from enemies of the player is divided by the player's damage advantage against that
    /// team, so an advantage of 2 halves it. Other ships count at face value.
    /// </summary>
    private float GetShipThreat(Ship ship)
    {
        float advantage = TeamManager.GetPlayerDamageAdvantage(ship.Owner.teamId);
        if (ship.Owner.IsEnemy(TeamId.PLAYER))
        {
            return ship.threatModel / advantage;
        }

        return ship.threatModel;
    }

    /// <summary>
    /// Tries three random planets and returns the first one more than MIN_PLAYER_DIST from the
    /// player, or from the origin when there is no player ship. Returns null if every try is too
    /// close or there are no planets.
    /// </summary>
    private PersistentObject GetSpawnPosition()
    {
        if (spawnLocations.Count < 1)
        {
            return null;
        }

        for (int i = 0; i < 3; i++)
        {
            PersistentObject location = spawnLocations[Random.Range(0, spawnLocations.Count)];
            Vector3 playerPosition = Vector3.zero;
            if (Player.PlayerShip != null)
            {
                playerPosition = Player.PlayerShip.Position;
            }
            float locDist = Vector3.Distance(location.Position, playerPosition);
            if (locDist > MIN_PLAYER_DIST)
            {
                return location;
            }
        }

        return null;
    }

    /// <summary>
    /// Inspector button that runs ten trials: existing threat plus the raw ThreatLevel of
    /// encounters chosen with the full maxRolls. It logs the lowest, median and highest totals. It
    /// reinitializes EncounterManager and overwrites the cached selector and hasUlooquo.
    /// </summary>
    [Button]
    private void SimulateEncounters()
    {
        List<float> threats = new List<float>();
        for (int i = 0; i < 10; i++)
        {
            float currentThreatLevel = 0f;
            hasUlooquo = false;

            foreach (Transform child in this.transform)
            {
                Ship ship = child.GetComponent<Ship>();
                if (ship != null)
                {
                    currentThreatLevel += GetShipThreat(ship);
                    if (ship.Owner.teamId == TeamId.ULOOQUO)
                    {
                        hasUlooquo = true;
                    }
                }

                InitialEncounter initEncounter = child.GetComponent<InitialEncounter>();
                if (initEncounter != null)
                {
                    currentThreatLevel += initEncounter.GetAverageThreat();
                }
            }

            float halfRange = (DifficultyThreat - currentThreatLevel) * 0.5f;
            float spawnThreat = halfRange + Random.Range(0f, halfRange);

            Manager<EncounterManager>.Instance.Init();
            _encounterSelector = EncounterManager.GetSectorEncounters(Sector);
            List<Encounter> encounters = ChooseEncounters(_encounterSelector, spawnThreat, maxRolls);
            string log = "Encounters: ";
            foreach (Encounter encounter in encounters)
            {
                currentThreatLevel += encounter.ThreatLevel;
                log += ", " + encounter;
            }

            Debug.Log(log);

            threats.Add(currentThreatLevel);
        }

        threats.Sort();
        if (threats.Count > 0)
        {
            Debug.Log("Lowest threat: " + threats[0]);
            // With ten sorted entries, this picks index 5, the upper of the two middle values.
            Debug.Log("Median threat: " + threats[threats.Count / 2]);
            Debug.Log("Max threat: " + threats[threats.Count - 1]);
        }
    }

    /// <summary>
    /// Draws encounters until the threat sum reaches maxThreat or the rolls run out. Every draw
    /// uses a roll, even a null or rejected one.
    /// </summary>
    private List<Encounter> ChooseEncounters(WeightedSelector<Encounter> selector, float maxThreat, int rolls)
    {
        int i = 0;
        float sum = 0f;

        List<Encounter> encounters = new List<Encounter>();

        while (sum < maxThreat && i < rolls)
        {
            i++;
            Encounter encounter = _encounterSelector.ChooseElement();
            if (encounter == null)
            {
                continue;
            }

            // At most one ULOOQUO encounter is allowed while hasUlooquo is set.
            if (encounter.TeamId == TeamId.ULOOQUO && hasUlooquo)
            {
                continue;
            }

            float threat = encounter.ThreatLevel;
            float advantage = TeamManager.GetPlayerDamageAdvantage(encounter.TeamId);
            if (Player.Team.IsEnemy(encounter.TeamId))
            {
                threat /= advantage;
            }

            // An encounter that would overshoot is dropped, but the rolls continue, so a smaller
            // one can still fit. With a target of 20: 8 is taken (sum 8), 15 is dropped (23 would
            // overshoot), and 6 is taken (sum 14).
            if (threat + sum < maxThreat)
            {
                if (encounter.TeamId == TeamId.ULOOQUO)
                {
                    hasUlooquo = true;
                }

                encounters.Add(encounter);
                sum += threat;
            }
        }

        return encounters;
    }

    /// <summary>
    /// Spawns each encounter at its own spawn planet and returns the threat of the counted AI
    /// ships. An encounter with no usable planet is skipped entirely.
    /// </summary>
    private float SpawnEncounters(List<Encounter> encounters)
    {
        float threat = 0;
        foreach (Encounter encounter in encounters)
        {
            PersistentObject spawnLocation = GetSpawnPosition();
            if (spawnLocation != null)
            {
                List<PersistentObject> spawns = encounter.SpawnEncounter(Sector, spawnLocation);
                foreach (PersistentObject spawn in spawns)
                {
                    // Objects returned after shipCount reaches MaxShips are not counted, not
                    // marked wandering and not added to the threat. Every counted spawn raises
                    // shipCount, whether or not it is a ship.
                    if (shipCount < MaxShips)
                    {
                        ShipAI ship = spawn.GetComponent<ShipAI>();
                        if (ship != null)
                        {
                            float extraThreat = GetShipThreat(ship.Ship);
                            threat += extraThreat;
                            ship.isWandering = true;
                        }
                        if (ship != null && ship.Team.teamId == TeamId.ULOOQUO)
                        {
                            hasUlooquo = true;
                        }
                        shipCount++;
                    }
                    else
                    {
                        Debug.LogWarning("Max ship count exceeded, skipping spawns");
                    }
                }
            }
        }

        return threat;
    }
}
