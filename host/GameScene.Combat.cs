// The game scene's combat parts: the hostile team, the combat stats, the shield bubble, masks, missile blasts and loot tables.
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	public static partial class GameScene
	{
		/// <summary>
		/// Sets the combat fields of the managers under root before the scene is finished: the raider's
		/// team is hostile to the player, every team reads the combat stats, shields raise the default
		/// bubble, and wrecks drop from the drop tables.
		/// </summary>
		private static void BuildCombat(GameObject root)
		{
			TeamManager teams = root.transform.Find("TeamManager").GetComponent<TeamManager>();
			teams.startingDispositions.Add(new TeamDisposition { team1 = TeamId.PLAYER, team2 = Content.HOSTILE_TEAM, disposition = -10f });
			teams.defaultStats.AddRange(Content.CombatStats());
			teams.defaultShieldBubble = Content.ShieldBubble;
			teams.beamCollisionMask = LayerMask.GetMask("Ship", "Obstacle");
			teams.hopperCollisionMask = LayerMask.GetMask("Ship", "Obstacle");
			teams.havokCollisionMask = LayerMask.GetMask("Missile", "Drone");

			root.transform.Find("TechnologyManager").GetComponent<TechnologyManager>().missileBlastPrefabs = new List<GameObject>(Content.MissileBlasts);
			root.transform.Find("DropManager").GetComponent<DropManager>().dropTables = Content.DropTables();
		}
	}
}
