// The game scene's weapon parts: the weapon stats every team reads, the player's room and reserve for them, and the
// beam and axial shot of the player's team.
using UnityEngine;

namespace Host
{
	public static partial class GameScene
	{
		/// <summary>
		/// Sets the weapon fields of the managers under root before the scene is finished: every team
		/// reads the weapon stats, and the player's team (built under the TeamManager) fires the beam and
		/// axial shot and has room and reserve for its weapons.
		/// </summary>
		private static void BuildWeapons(GameObject root)
		{
			TeamManager teams = root.transform.Find("TeamManager").GetComponent<TeamManager>();
			teams.defaultStats.AddRange(Content.WeaponStats());
			Team player = teams.transform.Find("PLAYER").GetComponent<Team>();
			player.beamEffectPrefab = Content.Beam;
			player.axialProjectilePrefab = Content.AxialShot;
			if (player.teamStats == null)
			{
				player.teamStats = new System.Collections.Generic.List<BaseStat>();
			}
			player.teamStats.AddRange(Content.PlayerWeaponStats());
		}
	}
}
