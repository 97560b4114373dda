/*
 * Spawns pooled missiles from the module and rates its threat from missile stats. Fire points the
 * missile along the module's facing, turned up to aimDegrees toward a target if one is given. It
 * then places the missile on the y = 0 plane half a unit ahead and gives it the ship's team.
 */
using UnityEngine;

public class MissileModule : StatModule
{
	public GameObject missilePrefab;
	public float fabricationTime = 10f;
	
	public override float ThreatLevel
	{
		get {
			if(Ship == null)
				return 0f;
			// Threat scales with fire rate, doubled damage and range in hundreds. For example,
			// fabricationTime 10, damage 50 and range 200 add 0.1 × 50 × 2 × 2 = 20.
			return Health.maxHealth * 0.1f + (1f / fabricationTime) * Ship.Missiles.Damage * 2f * (Ship.Missiles.Range * 0.01f);
		}
	}
	
	public override string StatsDescription
	{
		get {
			return base.StatsDescription + string.Format("\nMax Missiles: {0:F0}" +
				"\nDamage: {1:F0}",
				Player.Team.GetStatModifier(Stat.MISSILES_MAX_MODULE),
				Player.Team.GetStatModifier(Stat.MISSILES_DAMAGE));
		}
	}
	
	public Missile Fire (Health target = null)
	{
		GameObject go = PoolingManager.GetInstance(missilePrefab);
		Missile missile = go.GetComponent<Missile>();
		missile.Target = target;
		
		if(Ship.Missiles.aimDegrees > 0f && target != null) {
			// RotateTowards caps the turn at aimDegrees, so a target outside that cone gets only a
			// partial correction.
			Vector3 newDir = Vector3.RotateTowards(transform.forward, target.transform.position - transform.position, Ship.Missiles.aimDegrees * Mathf.Deg2Rad, 0f);
			missile.transform.rotation = Quaternion.LookRotation(newDir);
		} else
			missile.transform.rotation = transform.rotation;
		
		missile.transform.position = new Vector3(transform.position.x, 0f, transform.position.z);
		missile.transform.position += missile.transform.forward * 0.5f;
		missile.Owner.teamId = Ship.Owner.teamId;
		
		SoundManager.PlaySound(SoundManager.GameSound.MISSILE_LAUNCH, transform.position, 0.5f, 1f);
		return missile;
	}
}
