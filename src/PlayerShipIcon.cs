/*
 * Map icon for the player's ship. It is sized from scale when the ship is set, copies the ship's
 * map position and rotation, and draws a line to the hop destination while the hop drive charges.
 * Its tip text is the player's ship name.
 */
using UnityEngine;

public class PlayerShipIcon : MapIcon {
    public LineRenderer hopperLine;

    Ship ship;
    public float scale = 50f;

    public override MapTipData MapTipData {
        get {
            return new MapTipData() {
                text = Manager<Player>.Instance.shipName
            };
        }
    }

    public override PersistentObject Persistent {
        get {
            return ship;
        }
        set {
            ship = (Ship)value;
            var scale = this.scale / SuperCoordinates.SECTOR_SIZE;
            visual.transform.localScale = new Vector3(scale, scale, scale);
        }
    }

    protected override void Update () {
        base.Update();

        if (ship != null) {
            transform.position = Persistent.SuperCoordinates.MapCoordinates;
            transform.rotation = ship.transform.rotation;

            // The line runs from the ship's current map position to the hop destination, and is
            // disabled whenever charging stops.
            if (ship.Engines.HopperCharging) {
                hopperLine.enabled = true;
                hopperLine.SetPosition(0, ship.SuperCoordinates.MapCoordinates);
                hopperLine.SetPosition(1, ship.Engines.HopDestination.MapCoordinates);
            }
            else {
                hopperLine.enabled = false;
            }
        }
    }

    /// <summary>
    /// Sets the position again after every Update has run, so the icon matches where the ship ended
    /// up this frame.
    /// </summary>
    void LateUpdate () {
        if (ship != null) {
            transform.position = Persistent.SuperCoordinates.MapCoordinates;
        }
    }
}
