/*
 * A ship module whose MaxInstalled is overridden to one.
 */
using UnityEngine;

public class SurveyModule : ShipModule
{
	public override int MaxInstalled
	{
		get { return 1; }
	}
}
