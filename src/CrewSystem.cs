/// <summary>
/// Ship system for crew modules with no members of its own.
/// </summary>
public class CrewSystem : ShipSystem<CrewModule> {
}
