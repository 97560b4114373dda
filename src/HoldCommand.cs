/*
 * A parameterless command whose Value is a constant zero.
 */
using UnityEngine;

public class HoldCommand: ICommand {
	public HoldCommand() { }

	public float Value { get {
		return 0;
	}}
}
