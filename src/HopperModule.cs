/// <summary>
/// A size-two module with MaxInstalled of one, adding ten to base threat.
/// </summary>
public class HopperModule : ShipModule
{	
	public override int MaxInstalled {
		get {
			return 1;
		}
	}
	
	public override int Size {
		get {
			return 2;
		}
	}
	
	public override float ThreatLevel {
		get {
			return Health.maxHealth * 0.1f + 10f;
		}
	}
}
