/*
 * Flies a pooled guided missile at constant speed along its facing, turning only in the XZ plane
 * toward a Health target, which it can pick itself when autoTarget is set. It arms after armTime
 * and stays armed until its range/speed lifetime ends. An armed missile dies within detonateRange
 * of its target or on entering a non-friendly collider, and OnKilled then spawns an AOEBurst that
 * carries its team and damage. A missile that runs out of range is disarmed first, so it ends with
 * no blast.
 */
using System;
using UnityEngine;

public class Missile : MonoBehaviour, IPoolableComponent
{
	const float SPHERECAST_RADIUS = 25.0f;
	const float SPHERECAST_DISTANCE = 150.0f;
	const float MAX_AUTOTARGET_DIST = 400;

	Rigidbody _rigid;
	private Rigidbody Rigid {
		get {
			if (_rigid == null) _rigid = GetComponent<Rigidbody>();
			return _rigid;
		}
	}

	PooledObject pooled;
	Health _health;
	public Health Health {
		get {
			if (_health == null) _health = GetComponent<Health>();
			return _health;
		}	
	}

	public Owner Owner {
		get {
			return Health.Owner;
		}
	}

	Health _target;
	public Health Target {
		get {
			// A dead target reads as null, so Update can pick a new one when autoTarget is on.
			if (_target == null || !_target.IsAlive) return null;
			return _target;
		}
		set {
			_target = value;
		}
	}

	public float armTime = 0.75f;

	[NonSerialized]
	public float damage;
	[NonSerialized]
	public float range;
	[NonSerialized]
	public float speed;
	[NonSerialized]
	public float turnRate;

	bool armed;
	public bool weave;
	public bool autoTarget;
	protected float age;

	public float detonateRange;
	float angle;

	float phase;

	public GameObject detonatePrefab;

	void Awake()
	{	
		pooled = GetComponent<PooledObject>();
		phase = UnityEngine.Random.Range(0.0f, 6.28f);
	}
	
	protected void Update ()
	{
		if (Target == null && autoTarget) {
			Target = ChooseTarget();
		}

		if (Target != null) {
			var tpos = Target.transform.position;
			var dist = Vector3.Distance(transform.position, tpos);

			if (weave) {
				WeaveToward(Target.transform);
			} else {
				TurnToTarget(tpos);
			}

			if (dist < detonateRange && armed) {
				Health.Kill();
			}
		}

		Rigid.velocity = transform.forward * speed;
		age += Time.deltaTime;

		// Example: range 300 and speed 100 give a 3 s life, armed from 0.75 s to 3 s.
		if (age > armTime && age < range / speed) {
			armed = true;
		}

		if (Health.IsAlive && age > range/speed) {
			armed = false;
			Health.Kill();
		}
	}

	void OnTriggerEnter (Collider other)
	{
		if (!armed) return;
		if (!Health.IsAlive) return;
		if (Target != null) {
			if (Owner != null) {
				var health = other.GetComponent<Health>();
				if (health != null && !Owner.IsFriend(health.Owner)) {
					// Only a shield bubble takes direct damage here, ten times the missile's
					// damage; any other non-friendly Health just ends the missile, and the blast
					// spawned in OnKilled does the harm.
					var bubble = health as ShieldBubble;
					if (bubble != null) {
						float unleashed = damage * 10;
						bubble.DamageEffect(transform.position, unleashed);
						health.TakeDamage(unleashed, null);
					}
					Health.Kill();
				}
			}
		}
	}

	public virtual void Recommission ()
	{
		age = 0;
		armed = false;
		transform.rotation = Quaternion.identity;
		// Removing the handler first keeps a single subscription across reuses.
		Health.OnKilled -= OnKilled;
		Health.OnKilled += OnKilled;
	}

	/// <summary>
	/// Scores enemy ships in front of the missile and within 400 units by the cosine of their
	/// off-axis angle divided by distance. A ship dead ahead at 100 scores 0.01, while one 60
	/// degrees off at 40 scores 0.0125 and wins. Cloaked and dead ships are skipped, and the
	/// winner's bridge Health is returned, or null if it has no bridge.
	/// </summary>
	Health ChooseTarget ()
	{
		Ship best = null;

		float bestScore = 0;

		if (Owner == null) {
			return null;
		}

		foreach (var ship in GameWorld.ActiveShips) {
			if (ship == null) continue;
			if (!ship.IsAlive) continue;
			if (ship.Stealth != null && ship.Stealth.Cloaked)
				// ignore stealthed ships
				continue;

			if (Owner.IsEnemy(ship.Owner)) {
				var targVector = ship.transform.position - transform.position;
				float val = Vector3.Dot(transform.forward, targVector.normalized);
				if (val > 0 && targVector.magnitude < MAX_AUTOTARGET_DIST) {
					float dist = targVector.magnitude;
					float score = val / dist;
					if (score > bestScore) {
						bestScore = score;
						best = ship;
					}
				}
			}
		}

		if (best != null && best.Bridge != null) {
			return best.Bridge.Health;
		}
		return null;
	}

	void OnKilled (Health health)
	{
		// Unsubscribing makes the handler run once per life; the missile stays at least 0.25 s
		// before it returns to the pool.
		health.OnKilled -= OnKilled;
		var remove = gameObject.AddComponent<SmoothRemove>();
		remove.minLife = 0.25f;
		remove.OnRemoveComplete = pooled.Decommission;

		// explosion effect
		if (armed) {
			var impact = PoolingManager.GetInstance(detonatePrefab);
			SoundManager.PlaySound(SoundManager.GameSound.MISSILE_BLAST, transform.position, 1, 1);
			impact.transform.position = transform.position;
			var aoe = impact.GetComponent<AOEBurst>();
			aoe.team = Owner.Team;
			aoe.maxDamage = damage;
			var rigid = impact.GetComponent<Rigidbody>();
			// The blast drifts at a quarter of the missile's velocity.
			rigid.velocity = Rigid.velocity * 0.25f;
		}
	}

	protected virtual void WeaveToward (Transform target)
	{
		var tpos = target.transform.position;
		var dist = Vector3.Distance(transform.position, tpos);

		// Within 0.65 times its speed it turns straight in. Farther out it steers at a point
		// circling the target once per second, offset by this missile's random phase, with a
		// radius of 23 scaled by how directly it faces the target, so a missile facing away aims
		// straight at the target.
		if (dist < speed * 0.65f) {
			TurnToTarget(tpos, 1.1f);
		} else {
			var dir = (tpos - transform.position).normalized;
			var dot = Vector3.Dot(transform.forward, dir);
			if (dot < 0) dot = 0;

			float orbitAngle = phase + Time.time * 3.1415f * 2;
			float amp = 23 * dot;
			var weavePoint = new Vector3(tpos.x + Mathf.Cos(orbitAngle) * amp, 0, tpos.z + Mathf.Sin(orbitAngle) * amp);
			TurnToTarget(weavePoint, 1.1f);
		}
	}

	protected void TurnToTarget (Vector3 targetPos, float turnMultiplier = 1)
	{
		const float pi = 3.1415926535897931f;
		const float dpi = 6.2831853071795862f;
		var dir = targetPos - transform.position;
		var a1 = Mathf.Atan2(transform.forward.z, transform.forward.x);
		var a2 = Mathf.Atan2(dir.z, dir.x);
		// The difference of the heading angles in the XZ plane is wrapped to (-pi, pi] so the
		// missile takes the short way: headings of 170 and -170 degrees give 340, which wraps to
		// -20.
		float totalChange = a1 - a2;
		while (totalChange <= -pi)
			totalChange += dpi;
		while (totalChange > pi)
			totalChange -= dpi;

		// turnRate is in radians per second; the step is clamped to it and converted to degrees
		// for RotateAround.
		float turn = turnRate * turnMultiplier * Time.deltaTime;
		if(totalChange > turn)
			totalChange = turn;
		if(totalChange < -turn)
			totalChange = -turn;
		transform.RotateAround(transform.position, transform.up, totalChange * Mathf.Rad2Deg);
	}
}
