/*
 * A map icon for a ship. Setting Persistent stores the ship and tints the visual with the enemy or
 * friendly team color. Awake scales the visual by scale / SECTOR_SIZE.
 */
using UnityEngine;

public class ShipIcon : MapIcon
{
	private Ship ship;
	public float scale = 50;
	
	public override PersistentObject Persistent {
		get
		{
			return ship;
		}
		set {
			ship = (Ship)value;
			if (ship.Owner.Team.IsEnemy(TeamId.PLAYER))
			{
				visual.GetComponent<Renderer>().material.SetColor("_TintColor", Manager<TeamManager>.Instance.enemyColor);
			}
			else
			{
				visual.GetComponent<Renderer>().material.SetColor("_TintColor", Manager<TeamManager>.Instance.friendlyColor);
			}
		}
	}
	
	
	private void Awake()
	{
		float s = scale / SuperCoordinates.SECTOR_SIZE;
		visual.transform.localScale = new Vector3(s,s,s);
	}
}
