/*
 * Deals one delayed area blast for a pooled effect. FixedUpdate counts physics time and runs
 * DealDamage once, on the first step past damageDelay, and Recommission resets the clock and the
 * done flag for the next reuse. Each live Health inside the radius takes damage that falls from
 * maxDamage at the centre to zero at the edge.
 */
using UnityEngine;

public class AOEBurst : MonoBehaviour, IPoolableComponent
{
	public float maxDamage;
	public float blastRadius;
	public float damageDelay;
	public LayerMask damageLayers;

	public Team team;

	float age = 0;
	bool damageDealt;

	void FixedUpdate ()
	{
		age += Time.fixedDeltaTime;
		if (age > damageDelay && !damageDealt) {
			DealDamage ();
			damageDealt = true;
		}
	}

	void DealDamage ()
	{
		var cols = Physics.OverlapSphere (transform.position, blastRadius, damageLayers);
		foreach (var col in cols) {
			var health = col.GetComponent<Health> ();
			if (health != null && health.IsAlive) {
				var dist = Vector3.Distance (transform.position, health.transform.position);
				// OverlapSphere matches collider shapes, so this checks the Health object's own
				// position against the radius again.
				if (dist < blastRadius) {
					// Falloff exponent 1.5: at half radius, falloff ≈ 0.354, so about 65% of
					// maxDamage.
					var falloff = Mathf.Pow (dist / blastRadius, 1.5f);
					var damage = Mathf.Lerp (maxDamage, 0, falloff);
					var ship = health.GetComponentInParent<Ship> ();
					// A raised shield takes the whole blast only when its strength exceeds the
					// damage; otherwise the full damage skips the shield and goes to the health
					// with the blast's team.
					if (ship != null && ship.Shields != null && ship.Shields.ShieldsUp && ship.Shields.Strength > damage) {
						ship.Shields.Bubble.TakeDamage (damage, null);
						ship.Shields.Bubble.DamageEffect (transform.position, damage);
					} else {
						health.TakeDamage (damage, team);
					}
				}
			}
		}
	}

	public void Recommission ()
	{
		age = 0;
		damageDealt = false;
	}
}
