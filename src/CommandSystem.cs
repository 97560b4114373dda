/// <summary>
/// Ship system for command modules with no members of its own.
/// </summary>
public class CommandSystem : ShipSystem<CommandModule> {
}
