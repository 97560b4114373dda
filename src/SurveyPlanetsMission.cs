/*
 * Each slow update marks listed unexplored planets as objectives and clears explored ones, then
 * raises "progress" to the explored count.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Mission", menuName = "Missions/Survey Planets Mission")]
public class SurveyPlanetsMission : MissionGraph 
{
    public List<string> planetIds;

    public override void SlowUpdate()
    {
        base.SlowUpdate();

        int numExplored = 0;
        foreach (var planetId in planetIds){
            Planet planet = GameWorld.GetPersistent(planetId) as Planet;
            if (planet != null) {
                if (planet.PlanetInteractable.IsExplored) {
                    planet.IsObjective = false;
                    numExplored++;
                } else {
                    planet.IsObjective = true;
                }
            }
        }

        // Progress only rises: it stays at 3 even if a later count is 2, for example when a planet
        // id stops resolving.
        if (numExplored > GetValue("progress")) {
            SetValue("progress", numExplored);
        }
    }
}
