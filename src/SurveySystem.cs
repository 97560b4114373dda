/*
 * Reports whether the ship has any survey module.
 */
using UnityEngine;
public class SurveySystem : ShipSystem<SurveyModule>
{
    public bool CanSurvey {
        get { return modules.Count > 0; }
    }
}
