using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Manages technology data
/// </summary>
public class TechnologyManager : Manager<TechnologyManager>, ISaveable<TechnologyData>
{
    #region Inspector exposed variables
    public List<GameObject> missileBlastPrefabs;
    #endregion

    #region Fields
    private Dictionary<string, Technology> techLookup;
    [System.NonSerialized] private bool initialized;
    /// <summary>
    /// Techs are stored by name rather than by reference, so save data holds plain strings and
    /// lookups go through techLookup.
    /// </summary>
    private Dictionary<TeamId, HashSet<string>> teamTechs = new Dictionary<TeamId, HashSet<string>>(); // Team->HashSet of techIds
    #endregion

    /// <summary>
    /// Initialize all data
    /// </summary>
    public override void Init()
    {
        // Load all the techs.
        techLookup = new Dictionary<string, Technology>();
        // Each asset is cloned so runtime changes to a tech never write back into the shared
        // asset; the clone keeps the asset's name because that name is the tech ID used everywhere
        // else.
        foreach (Technology asset in AssetManager.Instance.allTechnologies)
        {
            // Instantiate new copies of the techs.
            Technology tech = Object.Instantiate( asset );
            tech.name = asset.name;
            techLookup[asset.name] = tech;
        }

        Debug.Log("Loaded " + techLookup.Count + " technologies");
        initialized = true;
    }

    /// <summary>
    /// Get tech by the ID
    /// </summary>
    /// <param name="techId"></param>
    /// <returns></returns>
    public static Technology GetTech(string techId)
    {
        // Every static accessor lazily calls Init, so callers can run before the manager's own
        // Init without seeing a null lookup.
        if (!Instance.initialized)
        {
            Instance.Init();
        }

        Technology tech = null;
        // An unknown ID returns null rather than throwing.
        Instance.techLookup.TryGetValue(techId, out tech);
        return tech;
    }

    /// <summary>
    /// Add a new technology
    /// </summary>
    /// <param name="team"></param>
    /// <param name="tech"></param>
    public static void AddTech(Team team, Technology tech)
    {
        if (!Instance.initialized)
        {
            Instance.Init();
        }

        // A team gets its set on first use; repeated adds of the same tech are absorbed by the
        // HashSet.
        if (!Instance.teamTechs.ContainsKey(team.teamId))
        {
            Instance.teamTechs[team.teamId] = new HashSet<string>();
        }

        Instance.teamTechs[team.teamId].Add(tech.name);
        team.UpdateTechnologies();
    }

    /// <summary>
    /// Remove a technology
    /// </summary>
    /// <param name="team"></param>
    /// <param name="tech"></param>
    public static void RemoveTech(Team team, Technology tech)
    {
        if (!Instance.initialized)
        {
            Instance.Init();
        }

        // Unlike AddTech this indexes directly, so removing from a team that never had any tech
        // throws KeyNotFoundException.
        Instance.teamTechs[team.teamId].Remove(tech.name);
        team.UpdateTechnologies();
    }

    /// <summary>
    /// Add the Team's default technologies
    /// </summary>
    /// <param name="team"></param>
    public static void AddStartingTechs(Team team)
    {
        if (!Instance.initialized)
        {
            Instance.Init();
        }

        if (!Instance.teamTechs.ContainsKey(team.teamId))
        {
            Instance.teamTechs[team.teamId] = new HashSet<string>();
        }

        foreach (Technology tech in team.startingTechs)
        {
            Instance.teamTechs[team.teamId].Add(tech.name);
        }

        team.UpdateTechnologies();
    }

    /// <summary>
    /// Check if a team has a specified technology
    /// </summary>
    /// <param name="teamId"></param>
    /// <param name="tech"></param>
    /// <returns></returns>
    public static bool HasTech(TeamId teamId, Technology tech)
    {
        if (!Instance.initialized)
        {
            Instance.Init();
        }

        // A team with no entry simply has no techs, so this returns false instead of throwing.
        if (!Instance.teamTechs.ContainsKey(teamId))
        {
            return false;
        }

        return Instance.teamTechs[teamId].Contains(tech.name);
    }

    /// <summary>
    /// Check if a team has a specified technology
    /// </summary>
    /// <param name="teamId"></param>
    /// <param name="techId"></param>
    /// <returns></returns>
    public static bool HasTech(TeamId teamId, string techId)
    {
        if (!Instance.initialized)
        {
            Instance.Init();
        }

        if (!Instance.teamTechs.ContainsKey(teamId))
        {
            return false;
        }

        return Instance.teamTechs[teamId].Contains(techId);
    }

    /// <summary>
    /// Get all the technologies for a team
    /// </summary>
    /// <param name="teamId"></param>
    /// <returns></returns>
    public static List<Technology> GetTeamTechnologies(TeamId teamId)
    {
        if (!Instance.initialized)
        {
            Instance.Init();
        }

        List<Technology> techs = new List<Technology>();
        if (Instance.teamTechs.ContainsKey(teamId))
        {
            // Entries whose name is no longer in techLookup come back as null elements in the
            // list.
            foreach (string techId in Instance.teamTechs[teamId])
            {
                techs.Add(GetTech(techId));
            }
        }

        return techs;
    }

    /// <summary>
    /// Get the current missile blast prefab for the player
    /// </summary>
    /// <returns></returns>
    public static GameObject GetPlayerMissileBlast()
    {
        // Prefab index follows the highest missile tech owned: none or MISSILES_1 gives 0,
        // MISSILES_2 gives 1, up to MISSILES_4 giving 3, so the list needs at least four entries.
        GameObject blast = Instance.missileBlastPrefabs[0];
        if (HasTech(TeamId.PLAYER, "MISSILES_4"))
        {
            blast = Instance.missileBlastPrefabs[3];
        }
        else if (HasTech(TeamId.PLAYER, "MISSILES_3"))
        {
            blast = Instance.missileBlastPrefabs[2];
        }
        else if (HasTech(TeamId.PLAYER, "MISSILES_2"))
        {
            blast = Instance.missileBlastPrefabs[1];
        }
        return blast;
    }

    /// <summary>
    /// Reset all tech data to the given input data
    /// </summary>
    /// <param name="data"></param>
    public void LoadFromData(TechnologyData data)
    {
        if (!Instance.initialized)
        {
            Instance.Init();
        }

        // Loading replaces every team's techs; teams absent from the save end up with none.
        teamTechs.Clear();
        foreach (TechnologyData.TeamTechs teamTechs in data.teamTechs)
        {
            this.teamTechs[teamTechs.teamId] = new HashSet<string>(teamTechs.techIds);
        }
    }

    /// <summary>
    /// Build the save data for the manager
    /// </summary>
    /// <returns></returns>
    public TechnologyData GetSaveData()
    {
        if (!Instance.initialized)
        {
            Instance.Init();
        }

        // Build serializable data
        TechnologyData data = new TechnologyData();
        foreach (TeamId teamId in teamTechs.Keys)
        {
            // The local deliberately shadows the field, so the field is reached through this.
            TechnologyData.TeamTechs teamTechs = new TechnologyData.TeamTechs();
            teamTechs.teamId = teamId;
            // Copies the set into a new list so the save data does not alias live state.
            teamTechs.techIds = new List<string>(this.teamTechs[teamId]);
            data.teamTechs.Add(teamTechs);
        }

        return data;
    }
}

/// <summary>
/// Serializable filth
/// </summary>
[System.Serializable]
public class TechnologyData
{
    [System.Serializable]
    public class TeamTechs
    {
        public TeamId teamId;
        public List<string> techIds;
    }

    public List<TeamTechs> teamTechs = new List<TeamTechs>();
}
