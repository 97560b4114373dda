/// <summary>
/// A drop carrying one Discovery that will not spawn once the player knows it; a player-team pickup
/// records it through DiscoveryManager after the base pickup has already logged PickUpMessage, so a
/// first pickup shows pickedUpMessage.
/// </summary>
public class DiscoveryDrop : Drop {
    public Discovery discovery;
    public string pickedUpMessage;

    public override bool CanDrop {
        get {
            if (DiscoveryManager.HasPlayerDiscovered(discovery)) {
                return false;
            }
            return true;
        }
    }

    public override string PickUpMessage {
        get {
            if (DiscoveryManager.HasPlayerDiscovered(discovery)) {
                return "The debris contained technical data we already possess.";
            }
            return pickedUpMessage;
        }
    }

    public override void PickedUp(Ship ship) {
        base.PickedUp(ship);
        if (ship.Owner.teamId == TeamId.PLAYER && !DiscoveryManager.HasPlayerDiscovered(discovery)) {
            DiscoveryManager.PlayerDiscovered(discovery);
        }
    }
}
