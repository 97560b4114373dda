/*
 * Fires the team's turret projectile at a point with random error that grows with distance, and
 * rates threat from plasma stats. Efficacy multiplies the damage-based base by one plus
 * coolingBoost. For example, 0.8 with a 0.25 boost gives 1.0.
 */
using UnityEngine;

public class TurretModule : ShipModule
{
	public GameSound fireSound;
	public Transform gunTransform;
	[System.NonSerialized] public float coolingBoost;
	
	public override float Efficacy
	{
		get { return base.Efficacy * (1f + coolingBoost); }
	}
	
	public override float ThreatLevel
	{
		get { return Health.maxHealth * 0.1f + Ship.Stats.GetStatValue(Stat.PLASMA_FIRE_RATE_100) * 0.01f * Ship.Turrets.Damage * (Ship.Turrets.Range * 0.01f); }
	}
	
	public override string StatsDescription
	{
		get {
			return base.StatsDescription + string.Format("\nDamage: {0:F0}" +
				"\nFire Rate: {1:F2}",
				Player.Team.GetStatModifier(Stat.PLASMA_DAMAGE),
				Player.Team.GetStatModifier(Stat.PLASMA_FIRE_RATE_100) / 100f);
		}
	}

	public Projectile Fire (Vector3 targetPos)
	{
		// The team supplies the projectile object, and Fire only positions and launches it.
		Projectile projectile = Ship.Owner.Team.TurretProjectile;
		projectile.transform.position = new Vector3(transform.position.x, 0f, transform.position.z);

		float dist = Vector3.Distance(targetPos, transform.position);
		float accuracy = Ship.Stats.GetStatValue(Stat.PLASMA_ACCURACY);
		// The error radius grows with distance and shrinks with accuracy. At distance 100 and
		// accuracy 16, 16^0.75 = 8, so the shot lands within 100 / 9 ≈ 11 units of the target.
		Vector2 error = Random.insideUnitCircle * dist / (1f + Mathf.Pow(accuracy, 0.75f));

		Vector3 targ = new Vector3(targetPos.x + error.x, 0f, targetPos.z + error.y);
		projectile.transform.LookAt( targ );
		projectile.transform.position += projectile.transform.forward * 0.85f;
		// Adding the ship's velocity at the module's point makes shots inherit the hull's motion
		// and spin.
		projectile.Rigidbody.velocity = projectile.transform.forward * Ship.Turrets.ProjectileSpeed + Ship.Rigid.GetPointVelocity( transform.position);
		projectile.Owner.teamId = Ship.Owner.teamId;
		
		GameObject flash = Ship.Owner.Team.MuzzleFlash;
		if(flash != null) {
			flash.transform.position = transform.position;
			// The muzzle flash faces the same jittered aim point as the projectile.
			flash.transform.LookAt(targ);
		}
		
		SoundManager.PlaySound(SoundManager.GameSound.TURRET_FIRE, transform.position, 1f, 1f);
		
		return projectile;
	}
}
