using UnityEngine;

public struct AttackCommand: ICommand {
	public Ship target;

	private float value;

	/// <summary>
	/// Value stays -1 unless the target's owner has a disposition below -1, so non-enemies always
	/// score lower than Hold's 0.
	/// </summary>
	public AttackCommand(ShipAI ai, Ship target) {
		this.value = -1f;
		this.target = target; // can't attack having no target
		if(target == null || target.Owner == null) return; // no target

		float disposition = TeamManager.GetDisposition(ai.Team.teamId, target.Owner.teamId);
		if(disposition >= -1.0f) return; // not an enemy

		// start with how much we hate the enemy
		float attackValue = -disposition * ai.aggressionFactor;

		// reduce aggression when low energy
		attackValue *= Mathf.Sqrt(ai.Ship.Reactor.EnergyPercent);

		// decrease by their distance - closer targets are better
		float distance = Vector3.Distance(ai.Ship.Position, target.Position);
		// Divides by distance in hundreds of units: at 100 the score is unchanged, at 400 it is
		// quartered; a distance of 0 yields infinity.
		attackValue /= distance * 0.01f;

		value = attackValue;
	}

	public float Value { get {
		return value;
	} }

	public override string ToString() {
		return  "Attack " + target + " (" + value.ToString("0.##") + ")";
	}
}
