/*
 * Makes a swarm probe collectable: pickup needs the ship within half its DROP_PICKUP_RANGE, and
 * collecting it stops the probe, sets pickedUp so SwarmProbe halts, bumps the PROBE_COUNT lore
 * value, then runs the base pickup.
 */
using UnityEngine;

public class SwarmProbeDrop : Drop {

    /// <summary>
    /// SwarmProbe reads the same key as a string literal, so both must change together.
    /// </summary>
    public const string LORE_VALUE = "PROBE_COUNT";

    public float pickUpModifier = 0.5f;
    [System.NonSerialized]
    public bool pickedUp;

    private SwarmProbe _probe;

    SwarmProbe Probe {
        get {
            if (_probe == null) {
                _probe = GetComponent<SwarmProbe>();
            }
            return _probe;
        }
    }

    public override string PickUpMessage {
        get {
            return "Retrieved alien probe";
        }
    }

    /// <summary>
    /// Left empty so the base aging and maxAge fade never apply to a probe.
    /// </summary>
    protected override void Update() {

    }

    public override bool CanBePickedUp(Ship ship) {
        var pickUp = ship.Stats.GetStatValue(Stat.DROP_PICKUP_RANGE) * pickUpModifier;
        var distance = Vector3.Distance(transform.position, ship.Position);
        if (distance > pickUp) {
            return false;
        }
        return base.CanBePickedUp(ship);
    }

    public override void PickedUp(Ship ship) {
        Rigid.velocity = Vector3.zero;
        pickedUp = true;

        LoreManager.AdjustValue(LORE_VALUE, 1);

        base.PickedUp(ship);
    }

}
