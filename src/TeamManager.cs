/*
 * Keeps one Team per TeamId and relays relationship events between them. Init registers child Team
 * objects and creates missing ones from defaultTeamPrefab through GetTeam. It then resets every
 * ordered pair of static dispositions, applies startingDispositions both ways and refreshes techs.
 * DamageIncident feeds the victim's team, keeps per-team totals of damage the player dealt and
 * received, and spreads smaller reactions to teams whose ships could see the player at the last
 * SlowUpdate. Decay, lazy layer masks and save/load of both disposition layers are handled here
 * too.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

public class TeamManager : Manager<TeamManager>, ISaveable<TeamData>
{
    public Color friendlyColor, enemyColor;
    public List<BaseStat> defaultStats;
    public List<TeamDisposition> startingDispositions;
    public Team defaultTeamPrefab;
    public bool visualizeAI;
    public AIVisualizer aiVisualizerPrefab;
    public ShieldBubble defaultShieldBubble;
    public LayerMask beamCollisionMask;
    public LayerMask hopperCollisionMask;
    public LayerMask havokCollisionMask;
    /// <summary>
    /// Static totals keyed by opposing team that feed GetPlayerDamageAdvantage; they are cleared on
    /// load and never saved.
    /// </summary>
    [NonSerialized]
    private static Dictionary<TeamId, float> playerDamageDealt = new Dictionary<TeamId, float>();
    [NonSerialized]
    private static Dictionary<TeamId, float> playerDamageReceived = new Dictionary<TeamId, float>();
    /// <summary>
    /// Built on first use by ThreatLayerMask and CollisionLayerMask; the default mask value means
    /// not yet built.
    /// </summary>
    private static LayerMask threatMask;
    private static LayerMask collisionMask;

    /// <summary>
    /// Null until Init, which GetTeam triggers on first use.
    /// </summary>
    [NonSerialized] private Dictionary<TeamId, Team> teamLookup;
    /// <summary>
    /// Teams with a ship that could see the player at the last SlowUpdate, empty until it first
    /// runs; DamageIncident spreads reactions only to these.
    /// </summary>
    private HashSet<Team> canSeePlayer = new HashSet<Team>();
    

    public static Team GetTeam(TeamId teamId)
    {
        // Init runs on first use. An id with no child Team gets a clone of defaultTeamPrefab,
        // parented under the manager and named after the id, and later calls return that same
        // object.
        if (Instance.teamLookup == null)
        {
            Instance.Init();
        }
        if (!Instance.teamLookup.ContainsKey(teamId))
        {
            var instance = Instantiate(Instance.defaultTeamPrefab);
            instance.teamId = teamId;
            instance.transform.parent = Instance.transform;
            instance.name = teamId.ToString();
            Instance.teamLookup[teamId] = instance;
        }
        return Instance.teamLookup[teamId];
    }

    private static void SetBaseDisposition(TeamId team1, TeamId team2, float value)
    {
        TeamManager.GetTeam(team1).SetStaticDisposition(team2, value);
    }

    private static void AdjustBaseDisposition(TeamId team1, TeamId team2, float amount)
    {
        float val = GetDisposition(team1, team2);
        val += amount;
        SetBaseDisposition(team1, team2, val);
    }

    public static float GetDisposition(TeamId team1, TeamId team2)
    {
        Team team = TeamManager.GetTeam(team1);
        if (team != null)
        {
            return team.GetDisposition(team2);
        }

        Debug.Log(team1 + " doesn't exist");
        return 0;
    }

    public static void DamageIncident(TeamId victim, TeamId aggressor, float amount)
    {
        // The victim reacts first at full strength; the player totals and bystander reactions
        // follow.
        GetTeam(victim).DamageIncident(aggressor, amount);

        if (aggressor == TeamId.PLAYER)
        {
            float val = 0;
            playerDamageDealt.TryGetValue(victim, out val);
            val += amount;
            playerDamageDealt[victim] = val;
        }
        
        if (victim == TeamId.PLAYER)
        {
            float val = 0;
            playerDamageReceived.TryGetValue(aggressor, out val);
            val += amount;
            playerDamageReceived[aggressor] = val;
            
            //find nearby allies and damage the aggressor's disposition with them
            
            foreach (var visibleTeam in Instance.canSeePlayer)
            {
                // Bystanders that like the player (above 2) but are not fond of the aggressor
                // (below 2) lower their view of the aggressor at the ally rate.
                if (visibleTeam.GetDisposition(TeamId.PLAYER) > 2 && visibleTeam.GetDisposition(aggressor)<2)
                {
                    visibleTeam.AllyDamageIncident(aggressor, amount);
                }
            }
            
        }
        else if (aggressor == TeamId.PLAYER)
        {
            //find nearby allies and damage the player's disposition with them
            
            foreach (var visibleTeam in Instance.canSeePlayer)
            {
                // Bystanders fond of the victim (above 2) but not of the player (below 2) lower
                // their view of the player using half the damage: 30 becomes 15, giving 15 × -0.01
                // × 0.33 ≈ -0.05.
                if (visibleTeam.GetDisposition(TeamId.PLAYER) < 2 && visibleTeam.GetDisposition(victim) > 2)
                {
                    visibleTeam.AllyDamageIncident(TeamId.PLAYER, amount*0.5f);
                }
            }
        }
    }

    public static LayerMask ThreatLayerMask
    {
        get
        {
            if (threatMask == default(LayerMask))
            {
                threatMask = LayerMask.GetMask("Ship", "Obstacle", "Drone","Missile");
            }
            return threatMask;
        }
    }

    public static float GetPlayerDamageAdvantage(TeamId opponent)
    {
        float dealt = 0;
        float received = 0;

        playerDamageDealt.TryGetValue(opponent, out dealt);
        playerDamageReceived.TryGetValue(opponent, out received);

        // Both totals must exceed 10, or the result is 1. The ratio is softened by the 0.75 power
        // and clamped to 0.2–5: dealt 80 against received 20 gives 4^0.75 ≈ 2.83, while a ratio of
        // 16 would give 8 and is cut to 5.
        if (received > 10 && dealt > 10)
        {
            float ret = Mathf.Pow(dealt / received, 0.75f);
            return Mathf.Clamp(ret, 0.2f, 5f);
        }

        return 1;
    }
    
    
    public static LayerMask CollisionLayerMask
    {
        get
        {
            if (collisionMask == default(LayerMask))
            {
                collisionMask = LayerMask.GetMask("Ship", "Obstacle");
            }
            return collisionMask;
        }
    }
    

    public static ShieldBubble GetShieldBubble(TeamId owner)
    {
        ShieldBubble bubble = null;
        // Falls back to the manager's default when the team has no prefab; each call instantiates
        // a new copy.
        if (GetTeam(owner) != null && GetTeam(owner).shieldBubblePrefab != null)
        {
            bubble = Instantiate(GetTeam(owner).shieldBubblePrefab);
        }
        else
        {
            bubble = Instantiate(TeamManager.Instance.defaultShieldBubble);
        }
        return bubble;
    }

    void Start()
    {
        GameTaskManager.ScheduleTask(SlowUpdate,1,.1f,.5f);
        GameTaskManager.ScheduleTask(DispositionDecayUpdate,60,0f,1);
    }
    
    public override void Init()
    {
        // Assigned before the loops so that their GetTeam calls find a lookup and do not re-enter
        // Init.
        teamLookup = new Dictionary<TeamId, Team>();
        
        foreach (Transform child in transform)
        {
            Team team = child.GetComponent<Team>();
            if (team == null)
            {
                Debug.LogWarning(this + " expected child objects to have Team component");
                continue;
            }

            TechnologyManager.AddStartingTechs(team);
            

            // A repeated id keeps the first child found; later ones are logged and left out of the
            // lookup.
            if ( teamLookup.ContainsKey(team.teamId))
            {
                Debug.LogWarning("Duplicate entry for "+team.teamId);
            }
            else
            {
                teamLookup[team.teamId] = team;
            }
        }


        // Every ordered pair is reset to 100 toward itself and 0 otherwise; GetTeam here also
        // creates teams for ids with no child.
        foreach (TeamId team in Enum.GetValues(typeof(TeamId)))
        {
            foreach (TeamId other in Enum.GetValues(typeof(TeamId)))
            {
                if (team == other)
                {
                    TeamManager.GetTeam(team).SetStaticDisposition(other, 100);
                }
                else
                {
                    TeamManager.GetTeam(team).SetStaticDisposition(other, 0);
                }
            }
        }

        foreach (var teamsDisposition in startingDispositions)
        {
            
            // Each entry is applied in both directions, so one entry per pair is enough; a later
            // entry for the same pair overwrites an earlier one.
            SetBaseDisposition(teamsDisposition.team1, teamsDisposition.team2, teamsDisposition.disposition);
            SetBaseDisposition(teamsDisposition.team2, teamsDisposition.team1, teamsDisposition.disposition);
        }

        // Runs last so that stat modifiers and the turret tier reflect the AddStartingTechs calls
        // above.
        UpdateAllTeamTechs();
    }
    public static void UpdateAllTeamTechs()
    {
        foreach (TeamId team in Enum.GetValues(typeof(TeamId)))
        {
            TeamManager.GetTeam(team).UpdateTechnologies();
        }
    }
    
    IEnumerable SlowUpdate()
    {
        // Rebuilt each run and left empty when there is no player ship; since it is a set, many
        // ships of one team add that team once.
        canSeePlayer.Clear();
        if (Player.PlayerShip != null)
        {
            foreach (var ship in GameWorld.ActiveShips)
            {
                if (VisibilityManager.CanShipSee(ship,Player.PlayerShip.Visible))
                {
                    canSeePlayer.Add(ship.Owner.Team);
                }
            }
        }

        yield return null;
    }

    IEnumerable DispositionDecayUpdate()
    {
        foreach (TeamId id in Enum.GetValues(typeof(TeamId)))
        {
            // Decays every id, including teams created on demand.
            var team = GetTeam(id);
            team.DynamicDecay();
        }

        yield return null;
    }

    #region Persistence functions

    /// <summary>
    /// Every pair is zeroed first because the save stores only non-zero values; the damage counters
    /// are not saved, so they start again from zero.
    /// </summary>
    public void LoadFromData(TeamData data)
    {
        playerDamageDealt.Clear();
        playerDamageReceived.Clear();
        foreach (TeamId team in Enum.GetValues(typeof(TeamId)))
        {
            foreach (TeamId other in Enum.GetValues(typeof(TeamId)))
            {
                // Self entries are zeroed too; the saved 100 restores them, and GetDisposition
                // returns 100 for self regardless.
                TeamManager.GetTeam(team).SetStaticDisposition(other, 0);
                TeamManager.GetTeam(team).SetDynamicDisposition(other, 0);
            }
        }

        // Entries are applied one direction each, exactly as saved, unlike the symmetric starting
        // dispositions in Init.
        foreach (var td in data.staticDispositions)
        {
            var team = TeamManager.GetTeam(td.team1);
            team.SetStaticDisposition(td.team2, td.disposition);
        }

        foreach (var td in data.dynamicDispositions)
        {
            var team = TeamManager.GetTeam(td.team1);
            team.SetDynamicDisposition(td.team2, td.disposition);
        }

        foreach (TeamId team in Enum.GetValues(typeof(TeamId)))
        {
            // Rebuilds stat modifiers and turret tier from the techs TechnologyManager reports at
            // this point.
            TeamManager.GetTeam(team).UpdateTechnologies();
        }
    }

    public TeamData GetSaveData()
    {
        TeamData data = new TeamData();
        foreach (TeamId team1Id in Enum.GetValues(typeof(TeamId)))
        {
            Team team1 = TeamManager.GetTeam(team1Id);
            if (team1 != null)
            {
                foreach (TeamId team2Id in Enum.GetValues(typeof(TeamId)))
                {
                    // Only non-zero raw values are stored, so dynamic values that DynamicDecay
                    // snapped to 0 are left out; the mirroring in GetDisposition is not saved,
                    // only the stored layers.
                    float staticDiposition = team1.GetStaticDisposition(team2Id);
                    if (staticDiposition != 0)
                    {
                        data.staticDispositions.Add(new TeamDisposition(team1Id, team2Id, staticDiposition));
                    }

                    float dynamicDiposition = team1.GetDynamicDisposition(team2Id);
                    if (dynamicDiposition != 0)
                    {
                        data.dynamicDispositions.Add(new TeamDisposition(team1Id, team2Id, dynamicDiposition));
                    }
                }
            }
        }

        return data;
    }


    #endregion
}

[Serializable]
public class TeamData
{
    /// <summary>
    /// Each entry is team1's view of team2, one per ordered pair with a non-zero value.
    /// </summary>
    public List<TeamDisposition> staticDispositions = new List<TeamDisposition>();
    public List<TeamDisposition> dynamicDispositions = new List<TeamDisposition>();
}

[Serializable]
public struct TeamDisposition
{
    public TeamId team1;
    public TeamId team2;
    public float disposition;

    public TeamDisposition(TeamId team1, TeamId team2, float disposition)
    {
        this.team1 = team1;
        this.team2 = team2;
        this.disposition = disposition;
    }

    public override string ToString()
    {
        return "TeamDisposition-" + team1 + "-toward-" + team2 + ":" + disposition;
    }
}
