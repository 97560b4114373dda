using UnityEngine;

/// <summary>
/// Moves non-player ships with a short hop. Hop checks reactor energy at 2 per unit of distance and
/// spawns a hop effect aimed straight ahead on the y = 0 plane. It pays the energy and marks the
/// ship as hopping for half a second, counted down in Update.
/// </summary>
public class HopperSystem : ShipSystem<HopperModule> {

	public NPCHopEffect npcHopPrefab;

	public Vector3 HopperPosition {
		get {
			if (modules.Count > 0) {
				return modules[0].transform.position - transform.forward;
			}
			return transform.position;
		}
	}

	public float HopRange {
		get {
			return 250;
		}
	}

	public float HopCostPerDist {
		get {
			// 5000 for a 2500 pixel distance.
			return 2F;
		}
	}

	float isHopTimer;

	public bool IsHopping {
		get {
			return isHopTimer > 0;
		}
	}

	public void Hop(float distance) {
		// A 100-unit hop needs 200 energy; with less, nothing happens and nothing is spent.
		if (Ship.Reactor.Energy < (HopCostPerDist * distance)) {
			return;
		}
		if (npcHopPrefab == null) {
			Debug.LogWarning(this + " has no hop prefab");
			return;
		}
		NPCHopEffect hop = Instantiate(npcHopPrefab);
		hop.transform.position = transform.position;
		hop.ship = Ship;
		hop.destination = transform.position + transform.forward * distance;
		hop.destination.y = 0;
		Ship.Reactor.DrawEnergy(HopCostPerDist * distance);
		// IsHopping reports true until Update counts this down past zero.
		isHopTimer = .5F;
	}

	void Update() {
		if (isHopTimer > 0) {
			isHopTimer -= Time.deltaTime;
		}
	}
}
