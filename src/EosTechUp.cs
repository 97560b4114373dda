/*
 * In one slow tick, gives every team except the player, Starcom and Lumae the bonus technologies
 * plus every technology the player currently has. It then refreshes all team techs and advances.
 */
using System.Collections.Generic;
using UnityEngine;

public class EosTechUp : MissionNode
{
    public List<Technology> bonusTechs;

    public override void SlowUpdate()
    {
        base.SlowUpdate();

        foreach (TeamId teamId in System.Enum.GetValues(typeof(TeamId)))
        {
            if (teamId == TeamId.PLAYER || teamId == TeamId.STARCOM || teamId == TeamId.LUMAE)
            {
                continue;
            }
            Team team = TeamManager.GetTeam(teamId);
            foreach (Technology tech in bonusTechs)
            {
                TechnologyManager.AddTech(team, tech);
            }
            foreach (Technology tech in TechnologyManager.GetTeamTechnologies(TeamId.PLAYER))
            {
                TechnologyManager.AddTech(team, tech);
            }
        }
        // The refresh runs once, after every team has received its additions.
        TeamManager.UpdateAllTeamTechs();
        MoveNext();
    }
}
