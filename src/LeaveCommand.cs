/*
 * Scores leaving the sector: -1 until age exceeds minWanderTime, then growing with the excess,
 * divided by distance when a nexus is given.
 */
using UnityEngine;

public struct LeaveCommand: ICommand {
	public WarpNexus nexus;

	private float value;

	public LeaveCommand(ShipAI ai, WarpNexus nexus) {

		float wanderValue = -1f;
		if(nexus != null) {
			if(ai.age > ai.minWanderTime) {
				float patrolFactor = (ai.age - ai.minWanderTime) / (60f);
				float distance = Vector3.Distance(ai.Ship.Position, nexus.Position);
				// E.g. an excess of 120 gives patrolFactor 2, and a distance of 200 gives
				// 2*100/200 = 1.
				wanderValue = patrolFactor * 100f / distance;
			}
		}
		else {
			if(ai.age > ai.minWanderTime) {
				float patrolFactor = (ai.age - ai.minWanderTime) / (60f);
				wanderValue = patrolFactor / 5f;
			}
		}

		value = wanderValue;
		this.nexus = nexus;
	}

	public float Value { get {
		return value;
	}}

	public override string ToString() {
		return "Leave sector (" + value.ToString("0.##") + ")";
	}
}
