using UnityEngine;

public struct FleeCommand: ICommand {
	float value;
	Ship enemy;

	public FleeCommand(ShipAI ai, Ship other) {
		float fleeValue = 0f;

		if(ai.Team.IsEnemy(other.Owner)) {
			// measure enemies

			// our threat models vs enemy threat models
			float powerfulFlee = other.threatModel / (ai.localStrength + ai.Ship.threatModel);

			// combine enemies
			fleeValue = powerfulFlee * ai.cowardiceFactor;

			// increase by their distance - closer enemies demand more focus
			float distance = Vector3.Distance(ai.Ship.Position, other.Position);
			// Within 100 units the score is not scaled up, which keeps it from growing as the
			// distance goes to 0.
			if(distance > 100f) {
				fleeValue /= distance * 0.01f;
			}

			// extra fear when hullIntegrity is low
			if(ai.Ship.hullIntegrity > 0.1f) {
				// Low hull raises fear, capped at a tenfold boost once integrity is at or below
				// 0.1.
				fleeValue /= ai.Ship.hullIntegrity;
			}
			else {
				fleeValue /= 0.1f;
			}
		}

		this.enemy = other;
		this.value = fleeValue;
	}

	public float Value { get {
		return value;
	}}

	public Ship Enemy { get {
		return enemy;
	} }

	public override string ToString() {
		return "Flee " + enemy + " (" + value.ToString("0.##") + ")";
	}
}
