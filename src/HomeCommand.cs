/*
 * Scores as homesickFactor times the homesickness passed in, e.g. 2 and 0.5 give 1.
 */
using UnityEngine;

public struct HomeCommand: ICommand {
	float value;

	public HomeCommand(ShipAI ai, float homesickness) {
		value = ai.homesickFactor * homesickness;
	}

	public float Value { get {
		return value;
	}}

	public override string ToString() {
		return "Home (" + value.ToString("0.##") + ")";
	}
}
