using UnityEngine;

/// <summary>
/// Pulls one drop to the ship that CargoSystem attached it for, starting at startAttract units per
/// second faster than the ship and speeding up by that much every second. The ship picks the drop
/// up once it is within half the ship's radius. The beam lets go (and is destroyed, which is how
/// CargoSystem counts its beams) when the drop is taken or gone, the ship is gone, or the drop is
/// beyond maxDistance.
/// </summary>
public class TractorBeam : MonoBehaviour {
	public Drop drop;
	public Ship ship;
	public float maxDistance;
	public float startAttract;

	public LineRenderer lineRenderer;

	float _attract;
	bool _pulling;

	void Awake() {
		if (lineRenderer == null) {
			lineRenderer = GetComponent<LineRenderer>();
		}
	}

	void Update() {
		if (drop == null || ship == null || !ship.IsAlive) {
			Release();
			return;
		}
		// A drop that fades out or has been taken has its colliders off.
		if (drop.Collider != null && !drop.Collider.enabled) {
			Release();
			return;
		}

		if (!_pulling) {
			_pulling = true;
			_attract = startAttract;
		}

		Vector3 toShip = ship.Position - drop.transform.position;
		toShip.y = 0;
		float distance = toShip.magnitude;
		if (distance > maxDistance) {
			Release();
			return;
		}

		if (distance < ship.Radius * 0.5F) {
			if (drop.CanBePickedUp(ship)) {
				drop.PickedUp(ship);
			}
			Release();
			return;
		}

		_attract += startAttract * Time.deltaTime;
		Vector3 pull = toShip.normalized * _attract;
		Rigidbody shipRigid = ship.Rigid;
		Vector3 shipVelocity = shipRigid != null ? shipRigid.velocity : Vector3.zero;
		shipVelocity.y = 0;
		if (drop.Rigid != null) {
			drop.Rigid.velocity = shipVelocity + pull;
		} else {
			drop.transform.position += (shipVelocity + pull) * Time.deltaTime;
		}

		transform.position = ship.Position;
		if (lineRenderer != null) {
			lineRenderer.SetPosition(0, ship.Position);
			lineRenderer.SetPosition(1, drop.transform.position);
		}
	}

	void Release() {
		if (drop != null && drop.TractorBeam == this) {
			drop.TractorBeam = null;
		}
		drop = null;
		ship = null;
		Destroy(gameObject);
	}
}
