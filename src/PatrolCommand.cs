using UnityEngine;

// A Patrol to Star, Ship, Planet or NavigationPoint
public struct PatrolCommand: ICommand {

	public PersistentObject Target { get { return _target; } }
	private PersistentObject _target;

	public float Value { get { return _value; } }
	private float _value;

	public PatrolCommand(ShipAI ai, PersistentObject target, float patrolAge) {
		_target = target;
		_value = 0;

		_value = CalculateValue(ai, target, patrolAge);
	}

	private float CalculateValue(ShipAI ai, PersistentObject target, float patrolAge) {
		if (target is Ship) {
			// never curious about friends
			if (((Ship)target).Owner.Team == ai.Team) {
				return 0;
			}

			// never patrol enemies - we attacks them instead
			if (ai.Team.IsEnemy(((Ship) target).Owner)) {
				return 0;

			}
		}

		if(target is Star) {
			// don't patrol star
			return 0;
		}

		if(target is WarpNexus) {
			// Any nexus gets a flat score, ignoring distance and patrolAge.
			return 0.25f;
		}

		float curiosity = 0f;

		// wait a certain amount of time before becoming curious about it
		if(patrolAge >= ai.patrolMemory) {
			// Curiosity starts at 1 once patrolAge reaches patrolMemory, e.g. memory 30 and age 60
			// gives 2 before curiosityFactor.
			curiosity += patrolAge / ai.patrolMemory;
			curiosity *= ai.curiosityFactor;

			// turn up curiosity for player
			if(target == Player.PlayerShip) {
				curiosity *= 1.5f;
			}

			// reduce by distance
			float distance = Vector3.Distance(ai.transform.position, target.Position);

			// hard translate to 0 after this distance
			if(distance > SuperCoordinates.SECTOR_SIZE) {
				// Targets beyond one sector width (4000 units) get no score.
				return 0;
			}

			// linear translate to 0 after this distance
			// note - at 100, still give 1x
			if(distance > 100f) {
				curiosity /= distance * 0.01f;
			}
		}

		return curiosity;
	}

	public override string ToString() {
		return "Patrol " + _target + " (" + _value.ToString("0.##") + ")";
	}
}
