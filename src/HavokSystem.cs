/*
 * Fires scattered projectiles at nearby valid targets and deals area damage from the bursts they
 * spawn. A slow scheduled task refreshes candidates within 200 units, damage, and a fire rate
 * summed from module efficacy with diminishing returns above 24 shots per second. Update banks
 * fire charge and, with enough charge and reactor energy, fires up to 10 rounds per frame at
 * random live targets. GetBurst hands out pooled bursts and tracks them, and FixedUpdate damages
 * targets near each burst during part of its life. It then removes the burst.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System;
using Random = UnityEngine.Random;

public class HavokSystem : ShipSystem<HavokModule> {

	public const float TARGET_RADIUS = 200F;
	public const float PROJECTILE_SPEED = 95F;
	public const float TARGET_LOOK_AHEAD_TIME = 1F;
	public const float ENERGY_PER_SHOT = .5F;
	/// <summary>
	/// Hits on the Drone or Obstacle layers are multiplied by this.
	/// </summary>
	public const float DRONE_DAMAGE_MODIFIER = 5F;

	// Number of shots per second generated.
	float fireRate;

	// shots accumulate as charge.  Shoot when charge >= 1.
	float fireCharge;

	[NonSerialized] int moduleIndex;

	float damage;

	LayerMask damageBoostMask;

	public float UmbrellaRadius {
		get {
			return Ship.Radius + 15F;
		}
	}

	public bool IsReadyToFire {
		get {
			if (fireRate <= 0) {
				return	false;
			}
			// Only use havok if reactor has enough energy for
			// 20% charge
			if (Ship.Reactor.EnergyPercent < .2F) {
				return false;
			}
			return fireCharge >= 1;
		}
	}

	public bool HasHeavy {
		get {
			if (Ship != null && Ship.Owner.Team.HasTech("HAVOK_HEAVY")) {
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Overlap results beyond 512 colliders are ignored.
	/// </summary>
	[NonSerialized] Collider[] colliderCache = new Collider[512];
	[NonSerialized] List<Health> candidateTargets = new List<Health>();
	[NonSerialized] List<Health> targets = new List<Health>();
	[NonSerialized] List<HavokBurst> activeBursts = new List<HavokBurst>();

	void Start() {
		GameTaskManager.ScheduleTask(SlowUpdate, .25F, .1F, .33F);
		damageBoostMask = LayerMask.GetMask("Drone", "Obstacle");
	}

	void Update() {
		// Charge stops accruing once it reaches the module count, capping banked shots at about
		// one per module.
		if (fireCharge < modules.Count) {
			fireCharge += fireRate * Time.deltaTime;
		}
		if (IsReadyToFire) {
			targets.Clear();
			// Rebuilt from candidates only when ready to fire, dropping destroyed entries and
			// those without a Rigidbody. UpdateBursts reuses this list.
			foreach(Health health in candidateTargets) {
				if (health != null && health.Rigidbody != null) {
					targets.Add(health);
				}
			}
			if (targets.Count > 0) {
				int loop = 0;
				// FireRound returns without spending charge when the pool gives nothing. The
				// 10-shot cap ends the loop in that case too.
				while (IsReadyToFire && loop < 10) {
					loop++;
					Health target = targets[UnityEngine.Random.Range(0, targets.Count)];
					FireRound(target);
				}
			}
		}
	}

	void FixedUpdate() {
		UpdateBursts();
	}

	public HavokBurst GetBurst() {
		GameObject burstObject;
		if (HasHeavy) {
			burstObject = PoolingManager.GetInstance("Havok Burst Heavy");
		} else {
			burstObject = PoolingManager.GetInstance("Havok Burst");
		}
		HavokBurst burst = burstObject.GetComponent<HavokBurst>();
		activeBursts.Add(burst);
		return burst;
	}

	IEnumerable SlowUpdate() {
		damage = Ship.Stats.GetStatValue(Stat.HAVOK_DAMAGE_100) * .01F;
		// Candidates change only on this slow tick; between ticks Update filters out destroyed
		// ones.
		int hits = Physics.OverlapSphereNonAlloc(transform.position, TARGET_RADIUS, colliderCache, Manager<TeamManager>.Instance.havokCollisionMask);

		candidateTargets.Clear();
		for (int i = 0; i < hits; i++) {
			Health health = colliderCache[i].GetComponent<Health>();
			if (IsValidHavokTarget(health)) {
				candidateTargets.Add(health);
			}
		}

		fireRate = 0;
		float baseFireRate = Ship.Stats.GetStatValue(Stat.HAVOK_FIRE_RATE_100) * .01F;
		foreach (HavokModule module in modules) {
			fireRate += baseFireRate * module.Efficacy;
		}
		if (fireRate > 24F) {
			float extraRate = fireRate - 24F;
			// Excess above 24 is raised to .9: a raw 34 becomes 24 + 10^.9 ≈ 31.9.
			fireRate = 24F + Mathf.Pow(extraRate, .9F);
		}
		yield return null;
	}

	bool IsValidHavokTarget(Health health) {
		if (health == null) {
			return false;
		}

		if (!health.IsAlive) {
			return false;
		}

		// Obstacles qualify only as asteroids or alert mines; anything else must belong to an
		// enemy owner.
		if (LayerMask.LayerToName(health.gameObject.layer) == "Obstacle") {
			bool didPass = false;
			Asteroid asteroid = health.GetComponent<Asteroid>();
			if (asteroid != null) {
				didPass = true;
			}
			Mine mine = health.GetComponent<Mine>();
			if (mine != null && mine.IsAlert) {
				didPass = true;
			}
			if (!didPass) {
				return false;
			}
		} else {
			if (!Ship.Owner.IsEnemy(health.Owner)) {
				return false;
			}
		}

		// Both positions are projected one second ahead. The squared distance is compared to 8 *
		// UmbrellaRadius², about 2.83 umbrella radii: a ship of radius 10 reaches about 70.7
		// units.
		Vector3 positionFuture = health.transform.position + (health.Rigidbody.velocity * TARGET_LOOK_AHEAD_TIME);
		Vector3 shipPositionFuture = Ship.transform.position + (Ship.Rigid.velocity * TARGET_LOOK_AHEAD_TIME);
		float range = UmbrellaRadius * UmbrellaRadius * 8;
		if ((positionFuture - shipPositionFuture).sqrMagnitude < range) {
			return true;
		}
		return false;
	}

	void UpdateBursts() {
		// Manage bursts
		int burstCount = activeBursts.Count;
		float burstRange;
		if (HasHeavy) {
			// Squared radii are stored so they can be compared against sqrMagnitude directly.
			burstRange = 7.5F * 7.5F;
		} else {
			burstRange = 6F * 6F;			
		}
		// Iterating backwards lets RemoveAt drop finished bursts without skipping any.
		for (int i = burstCount - 1; i >= 0; i--) {
			HavokBurst burst = activeBursts[i];
			// 1.3 is duration in the shader
			if (burst.Age > .7F && burst.Age < 1.3F) {
				foreach (Health target in targets) {
					if (target.IsAlive) {
						if ((target.transform.position - burst.transform.position).sqrMagnitude < burstRange) {
							// Two random draws are summed, giving 0 to 2 * damage * dt per step
							// with a mean of damage * dt, about damage per second on average.
							float hitDamage = Random.Range(0F, Time.fixedDeltaTime * damage) + Random.Range(0F, Time.fixedDeltaTime * damage);
							// Tests whether the target's layer bit is in the Drone/Obstacle mask.
							if ((1 << target.gameObject.layer & damageBoostMask) != 0) {
								hitDamage *= DRONE_DAMAGE_MODIFIER;
							}
							target.TakeDamage(hitDamage, null);
						}
					}
				}
			}
			if (burst.Age > 2.5F) {
				activeBursts.RemoveAt(i);
				burst.Die();
			}
		}
	}

	void FireRound(Health target) {
		// The index advances before use. Without modules fireRate is zero, so IsReadyToFire keeps
		// this from running.
		moduleIndex++;
		if (moduleIndex >= modules.Count) {
			moduleIndex = 0;
		}

		GameObject projectileObject = PoolingManager.GetInstance("Havok Projectile");
		if (projectileObject == null) {
			return;
		}
		HavokProjectile projectile = projectileObject.GetComponent<HavokProjectile>();

		Vector3 shootPosition = modules[moduleIndex].transform.position;
		// Projectiles are flattened onto the y = 0 plane.
		shootPosition.y = 0;
		projectile.transform.position = shootPosition;

		// Randomize target position by current range to target.
		Vector3 randomPoint = target.transform.position;
		// Scatter grows with range: a target 100 units away is aimed at a point within 65 units of
		// it.
		Vector2 randomVariance = Random.insideUnitCircle * Vector3.Distance(transform.position, target.transform.position) * .65F;
		randomPoint.x += randomVariance.x;
		randomPoint.z += randomVariance.y;
		randomPoint.y = 0;

		projectile.transform.LookAt(randomPoint);
		// Projectiles inherit half the ship's velocity, capped at 20.
		Vector3 shipVelocity = Vector3.ClampMagnitude(Ship.Rigid.velocity * .5F, 20);

		projectile.Rigid.velocity = shipVelocity + (projectile.transform.forward * PROJECTILE_SPEED);

		projectile.havok = this;

		Ship.Reactor.DrawEnergy(ENERGY_PER_SHOT);
		fireCharge--;
	}
}
