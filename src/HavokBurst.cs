using UnityEngine;

/// <summary>
/// One flak burst of the area defence. It only keeps its age: HavokSystem damages what is near it
/// while the age is in the burst's window and calls Die when it is spent. A burst that its system
/// no longer looks after (the ship died) removes itself after MAX_AGE.
/// </summary>
public class HavokBurst : MonoBehaviour, IPoolableComponent {

	public const float MAX_AGE = 5F;

	float _age;
	bool _dead;

	public float Age {
		get {
			return _age;
		}
	}

	void FixedUpdate() {
		_age += Time.fixedDeltaTime;
		if (_age > MAX_AGE) {
			Die();
		}
	}

	public void Die() {
		if (_dead) {
			return;
		}
		_dead = true;
		PooledObject pooled = GetComponent<PooledObject>();
		if (pooled != null) {
			pooled.Decommission();
		} else {
			Destroy(gameObject);
		}
	}

	public void Recommission() {
		_age = 0;
		_dead = false;
	}
}
