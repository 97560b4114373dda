// The game scene's defence parts: the stats the fighter bays and havok modules read.
using UnityEngine;

namespace Host
{
	public static partial class GameScene
	{
		/// <summary>
		/// Every team reads the fighter and havok stats (after the combat stats).
		/// </summary>
		private static void BuildDefence(GameObject root)
		{
			TeamManager teams = root.transform.Find("TeamManager").GetComponent<TeamManager>();
			teams.defaultStats.AddRange(Content.DefenceStats());
		}
	}
}
