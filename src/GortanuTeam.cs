/// <summary>
/// Subclass of Team that adds no members, so it behaves exactly like Team.
/// </summary>
public class GortanuTeam : Team
{
}
