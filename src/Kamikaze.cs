/*
 * A Fighter that rams. After the base update, while both it and its target are alive and it is
 * inside the target's radius, it looks for a live module within about 1.58 units (squared distance
 * 2.5), damages that module, spawns an impact effect and kills itself.
 */
using UnityEngine;

public class Kamikaze : Fighter
{
	public GameObject impactEffect;
	public float impactDamage = 10;

	protected override void Update ()
	{
		base.Update();
		if (!Health.IsAlive) {
			return;
		}

		if (Target == null || Target.TargetHealth == null || !Target.TargetHealth.IsAlive) {
			return;
		}

		var radius = Target.Radius * Target.Radius ;

		if (Target != null) {
			if ((Target.Position - transform.position).sqrMagnitude < radius) {
				try {
					foreach (var module in Target.Modules) {
						if (module == null || !module.IsAlive) continue;
						if ((module.transform.position - transform.position).sqrMagnitude < 2.5f) {
							// Two rolls summed give 0 to twice impactDamage, most often near
							// impactDamage.
							float damage = Random.Range(0, impactDamage) + Random.Range(0, impactDamage);
							module.Health.TakeDamage(damage, null);

							if (impactEffect != null) {
								var effect = PoolingManager.GetInstance(impactEffect);
								var effectRigid = effect.GetComponent<Rigidbody>();
								var position = transform.position;
								position.y += 0.5f;
								effect.transform.position = position;
								effectRigid.transform.rotation = transform.rotation;
								effectRigid.velocity = Rigid.velocity * Random.Range(0.1f, 0.2f) + module.Health.Rigidbody.velocity * Random.Range(0.2f, 0.5f);
							}

							// The fighter detonates once, on the first module in reach.
							Health.Kill();
							break;
						}
					}
				} catch (System.Exception ex) {
					Debug.LogWarning("Exception iterating over modules: " + ex);
				}

			}
		}
	}
}
