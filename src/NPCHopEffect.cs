using UnityEngine;

/// <summary>
/// A non-player ship's hop (HopperSystem.Hop): after a short charge at the ship, the ship jumps to
/// destination (keeping its velocity) and the effect follows it there to flash. The effect removes
/// itself after lifetime.
/// </summary>
public class NPCHopEffect : MonoBehaviour {

	public float chargeTime = 0.25F;
	public float lifetime = 1.5F;

	public Ship ship;
	public Vector3 destination;

	float _age;
	bool _hopped;

	void Update() {
		_age += Time.deltaTime;

		if (!_hopped && _age >= chargeTime) {
			_hopped = true;
			Hop();
		} else if (!_hopped && ship != null) {
			transform.position = ship.Position;
		}

		if (_age >= lifetime) {
			Destroy(gameObject);
		}
	}

	void Hop() {
		if (ship == null || !ship.IsAlive) {
			return;
		}
		Vector3 position = destination;
		position.y = ship.transform.position.y;
		ship.transform.position = position;
		transform.position = position;
	}
}
