/*
 * Adds each listed technology to the team with teamId, then advances. Unlike EosTechUp, it does
 * not call UpdateAllTeamTechs.
 */
using System.Collections.Generic;
using UnityEngine;

public class GiveTech : MissionNode
{
    public List<Technology> technologies;
    public TeamId teamId;

    public override void UpdateNode()
    {
        base.UpdateNode();
        Team team = TeamManager.GetTeam(teamId);

        foreach (Technology tech in technologies)
        {
            TechnologyManager.AddTech(team, tech);
        }
        MoveNext();
    }
}
