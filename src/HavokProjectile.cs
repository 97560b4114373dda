using UnityEngine;

/// <summary>
/// A flak round of the area defence: it flies as launched and bursts (HavokSystem.GetBurst) where it
/// leaves its ship's umbrella (HavokSystem.UmbrellaRadius), where it meets something its ship is
/// hostile to (an enemy, an asteroid or an alert mine), or when its fuse runs out.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class HavokProjectile : MonoBehaviour, IPoolableComponent {

	public float fuse = 1F;

	public HavokSystem havok;

	float _age;
	bool _spent;

	Rigidbody _rigid;
	public Rigidbody Rigid {
		get {
			if (_rigid == null) _rigid = GetComponent<Rigidbody>();
			return _rigid;
		}
	}

	void Update() {
		_age += Time.deltaTime;
		if (_age > fuse) {
			Burst();
		} else if (havok != null && havok.Ship != null) {
			float umbrella = havok.UmbrellaRadius;
			if ((transform.position - havok.Ship.Position).sqrMagnitude >= umbrella * umbrella) {
				Burst();
			}
		}
	}

	void OnTriggerEnter(Collider other) {
		if (other == null || _spent || havok == null) {
			return;
		}
		Health health = other.GetComponent<Health>();
		if (health == null || !health.IsAlive) {
			return;
		}
		if (health.GetComponent<Asteroid>() != null) {
			Burst();
			return;
		}
		Mine mine = health.GetComponent<Mine>();
		if (mine != null && mine.IsAlert) {
			Burst();
			return;
		}
		Ship ship = havok.Ship;
		if (ship != null && ship.Owner != null && ship.Owner.IsEnemy(health.Owner)) {
			Burst();
		}
	}

	void Burst() {
		if (_spent) {
			return;
		}
		_spent = true;
		// The system is gone when its ship died while the round was in flight: no burst then.
		if (havok != null) {
			HavokBurst burst = havok.GetBurst();
			if (burst != null) {
				Vector3 position = transform.position;
				position.y = 0;
				burst.transform.position = position;
			}
		}
		havok = null;
		PooledObject pooled = GetComponent<PooledObject>();
		if (pooled != null) {
			pooled.Decommission();
		} else {
			Destroy(gameObject);
		}
	}

	public void Recommission() {
		_age = 0;
		_spent = false;
		havok = null;
	}
}
