using UnityEngine;

public class ProximityDiscovery : MonoBehaviour {

    public Discovery discovery;

    public float distance;

    /// <summary>
    /// Stops polling once the discovery is recorded, so the check runs only until the first
    /// success.
    /// </summary>
    private void Update() {
        if (Player.PlayerShip == null) {
            return;
        }

        if (DiscoveryManager.HasPlayerDiscovered(discovery)) {
            // we don't need to track this anymore
            this.enabled = false;
            return;
        }
        // detecting within distance, check velocity
        if (Vector3.Distance(Player.PlayerPosition, transform.position) < distance) {
            // slow down to detect
            if (Player.PlayerShip.Rigid.velocity.magnitude < 150f) {
                DiscoveryManager.PlayerDiscovered(discovery);
            }
        }
    }
}
