/// <summary>
/// A stat module tagged with one of four mounting positions.
/// </summary>
public class StabilizerModule : StatModule
{
	public Position position;
	
	public enum Position
	{
		FRONT,
		LEFT,
		RIGHT,
		REAR
	}
}
