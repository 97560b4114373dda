/// <summary>
/// Crew members who send crew messages; GameUIManager.GetCrewInfo gives each one's portrait.
/// </summary>
public enum Crew
{
    FIRST_OFFICER = 0,
}
