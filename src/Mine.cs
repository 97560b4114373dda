using UnityEngine;

/// <summary>
/// A space mine. It turns alert when a ship it is hostile to (any ship, if it has no Owner) comes
/// within alertRange, then detonates after fuseTime: damage falls off from the centre to
/// blastRadius. Shot down before that, it breaks up without a blast.
/// </summary>
[RequireComponent(typeof(Health))]
public class Mine : MonoBehaviour {

	public const float SCAN_INTERVAL = 0.25F;

	public float damage = 200F;
	public float alertRange = 60F;
	public float blastRadius = 30F;
	public float fuseTime = 2F;
	public GameObject explosionPrefab;

	bool _alert;
	float _fuse;
	float _scanTimer;
	Health _health;

	public bool IsAlert {
		get {
			return _alert;
		}
	}

	Health Health {
		get {
			if (_health == null) _health = GetComponent<Health>();
			return _health;
		}
	}

	void Start() {
		Health.OnKilled -= OnKilled;
		Health.OnKilled += OnKilled;
		_scanTimer = Random.Range(0F, SCAN_INTERVAL);
	}

	void Update() {
		if (!Health.IsAlive) {
			return;
		}

		if (!_alert) {
			_scanTimer += Time.deltaTime;
			if (_scanTimer >= SCAN_INTERVAL) {
				_scanTimer = 0;
				_alert = ShipInRange();
			}
			return;
		}

		_fuse += Time.deltaTime;
		if (_fuse >= fuseTime) {
			Detonate();
		}
	}

	bool ShipInRange() {
		if (!Manager<GameWorld>.Exists) {
			return false;
		}
		Owner owner = Health.Owner;
		foreach (Ship ship in GameWorld.ActiveShips) {
			if (ship == null || !ship.IsAlive) {
				continue;
			}
			if (owner != null && !owner.IsEnemy(ship.Owner)) {
				continue;
			}
			if ((ship.Position - transform.position).sqrMagnitude < alertRange * alertRange) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Damages every living Health in the blast but this mine's own and shield bubbles, then dies.
	/// </summary>
	void Detonate() {
		Team team = Health.Owner != null ? Health.Owner.Team : null;
		foreach (Collider col in Physics.OverlapSphere(transform.position, blastRadius)) {
			Health health = col.GetComponent<Health>();
			if (health == null || health == Health || health is ShieldBubble || !health.IsAlive) {
				continue;
			}
			float dist = Vector3.Distance(transform.position, health.transform.position);
			if (dist >= blastRadius) {
				continue;
			}
			float hit = Mathf.Lerp(damage, 0F, Mathf.Pow(dist / blastRadius, 1.5F));
			// As AOEBurst: a raised shield stronger than the hit takes all of it.
			Ship ship = health.GetComponentInParent<Ship>();
			if (ship != null && ship.Shields != null && ship.Shields.ShieldsUp && ship.Shields.Strength > hit) {
				ship.Shields.Bubble.TakeDamage(hit, team);
				ship.Shields.Bubble.DamageEffect(transform.position, hit);
			} else {
				health.TakeDamage(hit, team);
			}
		}

		if (explosionPrefab != null) {
			GameObject explosion = PoolingManager.GetInstance(explosionPrefab);
			if (explosion != null) {
				explosion.transform.position = transform.position;
			}
		}
		_alert = false;
		Health.Kill();
	}

	void OnKilled(Health health) {
		health.OnKilled -= OnKilled;
		_alert = false;
		Destroy(gameObject);
	}
}
