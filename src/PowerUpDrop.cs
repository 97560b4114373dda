/*
 * A drop that, when collected, instantiates a ShipPowerUp and attaches it to the collecting ship.
 * Its Update replaces the base one, so instead of the maxAge fade it disables its collider once
 * destroyAfter seconds pass, and on that timeout path it is destroyed rather than pooled.
 */
using UnityEngine;

public class PowerUpDrop : Drop {
    public ShipPowerUp powerUpPrefab;
    public string pickUpMessage;

    private float timer;
    private bool removed;

    public float destroyAfter = 20;

    public override string PickUpMessage {
        get {
            return pickUpMessage;
        }
    }

    protected override void Update() {
        timer += Time.deltaTime;
        if (timer >= destroyAfter && !removed) {
            Collider.enabled = false;
            removed = true;
            var remove = gameObject.AddComponent<SmoothRemove>();
            remove.OnRemoveComplete = OnRemoveComplete;
        }
    }

    public override void PickedUp(Ship ship) {
        base.PickedUp(ship);
        ShipPowerUp powerUp = Instantiate(powerUpPrefab);
        powerUp.AddToShip(ship);
    }

    private void OnRemoveComplete() {
        Destroy(gameObject);
    }
}
