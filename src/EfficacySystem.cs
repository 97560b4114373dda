/// <summary>
/// Ship system for efficacy modules with no members of its own.
/// </summary>
public class EfficacySystem : ShipSystem<EfficacyModule> {
}
