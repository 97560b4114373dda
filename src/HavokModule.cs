/// <summary>
/// A ship module that adds nothing to base ShipModule behaviour.
/// </summary>
public class HavokModule : ShipModule
{
	
}
