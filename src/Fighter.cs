/*
 * Drives a pooled fighter's life and guns. Update first retires the fighter when it strays or
 * loses its mothership, then counts a fire timer and shoots when a forward ray finds an enemy.
 * Death goes through the Health.OnKilled handler, which adds a SmoothRemove that returns the
 * object to the pool through Die. Recover uses the same removal path without a kill. Recommission
 * re-arms the handler and the age for each reuse, and Start runs it on the first spawn.
 */
using System;
using UnityEngine;

public class Fighter : MonoBehaviour, IPoolableComponent
{
	public Projectile projectilePrefab;
	public float fireRate = 2;
	public float attackRange = 10;
	public float attackDamage;
	public float projectileSpeed;
	public GameObject deathEffect;

	public LayerMask targetLayers;

	Rigidbody _rigid;
	public Rigidbody Rigid {
		get {
			if (_rigid == null) _rigid = GetComponent<Rigidbody>();
			return _rigid;
		}
	}

	Health _health;
	public Health Health {
		get {
			if (_health == null) _health = GetComponent<Health>();
			return _health;
		}
	}

	Owner _owner;
	public Owner Owner {
		get {
			if (_owner == null) _owner = GetComponent<Owner>();
			return _owner;
		}
	}

	public Ship Target {
		get {
			return _targetShip;
		}
		set {
			_targetShip = value;
		}
	}

	public Ship MotherShip {
		get {
			return _mothership;
		}
		set {
			_mothership = value;
		}
	}

	public float Age {
		get { return _age; }
	}

	Ship _targetShip;
	Ship _mothership;

	PooledObject pooled;

	float _age;
	float fireTimer;

	public bool recovered = true;

	RaycastHit[] hitCache = new RaycastHit[10];

	void Start ()
	{
		pooled = GetComponent<PooledObject>();
		Recommission();
	}

	protected virtual void Update ()
	{
		// A non-player fighter with no target that is more than 500 units from the player goes
		// straight back to the pool, with no death effect.
		if (Target == null && Owner.teamId != TeamId.PLAYER && (Vector3.Distance(transform.position, Player.PlayerPosition) > 500)) {
			Die();
		}

		if (MotherShip == null && Health.IsAlive) {
			Health.Kill();
		} else if (MotherShip != null) {
			// This compares squared distances, so the fighter is killed when its mothership is
			// more than 2000 units away.
			if ((MotherShip.Position - transform.position).sqrMagnitude > 2000 * 2000) {
				Health.Kill();
			}
		}

		// The timer grows only while it is below 1/fireRate (0.5 s at fireRate 2) and stays ready
		// until Fire resets it. The ray keeps at most the first 10 hits, and each enemy hit calls
		// Fire, so several enemies on the line give several shots in one frame.
		if (fireTimer > 1 / fireRate) {
			var dir = transform.TransformDirection(Vector3.forward);
			var hitCount = Physics.RaycastNonAlloc(transform.position, dir, hitCache, attackRange, targetLayers);
			for (var i = 0; i < hitCount; i++) {
				var other = hitCache[i];
				var health = other.collider.GetComponent<Health>();
				if (health != null && Owner.IsEnemy(health.Owner)) {
					Fire();
				}
			}
		} else {
			fireTimer += Time.deltaTime;
		}
		_age += Time.deltaTime;
	}

	public void Recommission ()
	{
		// Removing the handler before adding it keeps one subscription however often the fighter
		// is reused.
		Health.OnKilled -= OnKilled;
		Health.OnKilled += OnKilled;
		_age = 0;
		recovered = false;
	}

	void Fire ()
	{
		var projectile = PoolingManager.GetInstance(projectilePrefab.name).GetComponent<Projectile>();
		projectile.transform.position = transform.position;
		projectile.transform.rotation = transform.rotation;
		// Velocity must be set before Range, because Range derives the projectile's lifetime from
		// its speed.
		projectile.Rigidbody.velocity = Rigid.velocity + transform.forward * projectileSpeed;
		projectile.Range = attackRange;
		projectile.damage = attackDamage;
		projectile.Owner.teamId = Owner.teamId;
		fireTimer = 0;
	}

	void OnKilled (Health health)
	{
		// The wreck stays at least 0.25 s before Die returns it to the pool; the death effect
		// spawns 0.5 units higher and takes the fighter's velocity.
		var remove = gameObject.AddComponent<SmoothRemove>();
		remove.minLife = 0.25f;
		remove.OnRemoveComplete = Die;
		if (deathEffect != null) {
			var effect = PoolingManager.GetInstance(deathEffect);
			var position = transform.position;
			position.y += 0.5f;
			effect.transform.position = position;
			var rigid = effect.GetComponent<Rigidbody>();
			if (rigid != null) {
				rigid.velocity = Rigid.velocity;
			}
		}
	}

	public void Recover()
	{
		// Same removal path as a kill, but with no minimum life and no effect; the fighter stops
		// and is marked recovered.
		var remove = gameObject.AddComponent<SmoothRemove>();
		remove.OnRemoveComplete = Die;
		Rigid.velocity = Vector3.zero;
		recovered = true;
	}

	void Die ()
	{
		pooled.Decommission();
	}
}
