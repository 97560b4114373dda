/*
 * Passes a sector only when its teamStrengths list has an entry for the configured team; an empty
 * list fails, and the location argument is not used.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "HasTeam", menuName = "Procedural/Constraint/Has Team", order = 3)]
public class ConstraintHasTeam : ProceduralConstraint
{
    public TeamId teamId;
    
    public override bool IsValidPlacement(SectorData sector, PersistentData location)
    {
        foreach (var team in sector.teamStrengths)
        {
            if (team.teamId == teamId)
            {
                return true;
            }
        }
        
        return false;
    }
}
