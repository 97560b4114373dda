/*
 * Pulls nearby drops toward the ship on a scheduled slow tick. Each tick it prunes destroyed
 * beams, finds drop-layer colliders within pick-up range, and collects any eligible drop within
 * half the ship's radius at once. Other eligible drops get a pooled tractor beam while the live
 * beam count is below the stat limit. A drop that already holds a beam fails CanPickUp, so this
 * path gives each drop at most one beam.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CargoSystem : ShipSystem<CargoModule> {
	public LayerMask dropMask;
	/// <summary>
	/// The overlap query fills at most 16 colliders, so any further drops in range are ignored on
	/// that tick.
	/// </summary>
	Collider[] colliderBuffer = new Collider[16];

	// TractorBeam cache
	[System.NonSerialized] List<TractorBeam> beamInstances = new List<TractorBeam>();

	public float PickUpDistance {
		get {
			return Ship.Stats.GetStatValue(Stat.DROP_PICKUP_RANGE);
		}
	}

	public int MaxBeams {
		get {
			return Ship.Stats.GetStatValue(Stat.TRACTOR_MAX_BEAMS);
		}
	}

	public float AttractSpeed {
		get {
			// The stat is stored in hundredths, so a value of 150 gives an attract speed of 1.5.
			return Ship.Stats.GetStatValue(Stat.TRACTOR_SPEED_100) * 0.01F;
		}
	}

	bool IsPlayer {
		get {
			return Ship.Owner.teamId == TeamId.PLAYER;
		}
	}

	void Awake() {
		dropMask = LayerMask.GetMask("Drop");
	}

	void Start() {
		if (IsPlayer) {
			// Player ships get a different schedule from other ships; the values go straight to
			// GameTaskManager.
			GameTaskManager.ScheduleTask(SlowUpdate, .12F, .5F, .5F);
		} else {
			GameTaskManager.ScheduleTask(SlowUpdate, .5F, .5F, 1F);
		}
	}

	bool CanPickUp(Drop drop) {
		if (drop == null) {
			return false;
		}
		if (drop.TractorBeam != null) {
			return false;
		}
		if (!drop.CanBePickedUp(Ship)) {
			return false;
		}
		// Non-player ships ignore drops whose Age is below 5.
		if (!IsPlayer && drop.Age < 5F) {
			return false;
		}
		if (IsPlayer && Player.GhostMode) {
			return false;
		}
		return true;
	}

	IEnumerable SlowUpdate() {
		if (Ship == null) {
			yield break;
		}

		// Remove null beams
		beamInstances.RemoveAll((item) => item == null);

		// Range comes from the stat each tick, so stat changes take effect on the next query.
		int count = Physics.OverlapSphereNonAlloc(Ship.Position, PickUpDistance, colliderBuffer, dropMask);
		if (count > 0) {
			for (int i = 0; i < count; i++) {
				Drop drop = colliderBuffer[i].GetComponent<Drop>();
				if (CanPickUp(drop)) {
					float dist = Vector3.Distance(Ship.Position, drop.transform.position);
					// Example: with a ship radius of 10, a drop closer than 5 units is collected
					// directly and never gets a beam.
					if (dist < Ship.Radius * 0.5F) {
						drop.PickedUp(Ship);
					} else {
						// The list was pruned of destroyed beams above, so this limit counts only
						// live beams.
						if (beamInstances.Count < MaxBeams) {
							GameObject beamObj = PoolingManager.GetInstance("Tractor Beam");
							TractorBeam beam = beamObj.GetComponent<TractorBeam>();
							// The beam's maxDistance is two units beyond the pick-up range.
							beam.maxDistance = PickUpDistance + 2;
							beam.ship = Ship;
							beam.drop = drop;
							beam.startAttract = AttractSpeed;
							drop.TractorBeam = beam;
							beamInstances.Add(beam);
						}
					}
				}
			}
		}
		yield return null;
	}
}
