/*
 * Sets the static disposition in both directions between every pair of listed teams, including
 * each team with itself, then advances.
 */
using System.Collections.Generic;
using UnityEngine;

public class FormAlliance : MissionNode
{
    public List<TeamId> members;
    public float disposition = 3.0f;

    public override void SlowUpdate()
    {
        base.SlowUpdate();
        foreach (TeamId tm1 in members)
        {
            foreach (TeamId tm2 in members)
            {
                Team team = TeamManager.GetTeam(tm1);
                Team other = TeamManager.GetTeam(tm2);
                // Every ordered pair is visited, so each direction gets written twice with the
                // same value.
                team.SetStaticDisposition(tm2, disposition);
                other.SetStaticDisposition(tm1, disposition); 
            }
        }
        MoveNext();
    }
}
