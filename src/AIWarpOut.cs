using UnityEngine;

/// <summary>
/// A non-player ship leaving the sector (ShipAI's leave command): the AI stops, the ship shrinks
/// away over duration and is then removed from the world without counting as killed.
/// </summary>
public class AIWarpOut : MonoBehaviour, IPoolableComponent {

	public float duration = 1f;

	ShipAI _ai;
	Ship _ship;
	Vector3 _normalScale;
	float _age;

	/// <summary>
	/// The AI whose ship warps out. Setting it stops the AI, so it asks for no further warp-out.
	/// </summary>
	public ShipAI AI {
		get {
			return _ai;
		}
		set {
			_ai = value;
			_ship = value != null ? value.Ship : null;
			_age = 0f;
			if (_ship == null) {
				return;
			}
			_ai.enabled = false;
			_normalScale = _ship.transform.localScale;
			transform.position = _ship.Position;
		}
	}

	void Update() {
		if (_ship == null) {
			Finish();
			return;
		}

		_age += Time.deltaTime;
		float t = duration > 0f ? Mathf.Clamp01(_age / duration) : 1f;
		transform.position = _ship.Position;
		if (t < 1f) {
			_ship.transform.localScale = _normalScale * (1f - t);
			return;
		}

		_ship.Remove();
		Finish();
	}

	void Finish() {
		_ai = null;
		_ship = null;
		PooledObject pooled = GetComponent<PooledObject>();
		if (pooled != null) {
			pooled.Decommission();
		} else {
			Destroy(gameObject);
		}
	}

	public void Recommission() {
		_ai = null;
		_ship = null;
		_age = 0f;
	}
}
