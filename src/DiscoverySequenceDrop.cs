/*
 * A drop that only player-team ships can collect; it grants a list of discoveries one per pickup,
 * in list order, and stops spawning once the last is known.
 */
using System.Collections.Generic;
using UnityEngine;

public class DiscoverySequenceDrop : Drop {

    public string pickedUpMessage;

    public List<Discovery> discoveries;


    public override string PickUpMessage {
        get {
            return pickedUpMessage;
        }
    }

    public override bool CanDrop {
        get {
            var last = discoveries[discoveries.Count - 1];
            if (last != null && DiscoveryManager.HasPlayerDiscovered(last)) {
                return false;
            }
            return base.CanDrop;
        }
    }

    public override bool CanBePickedUp(Ship ship) {
        if (ship == null || ship.Owner.Team != Player.Team) {
            return false;
        }
        return base.CanBePickedUp(ship);
    }

    public override void PickedUp(Ship ship) {
        base.PickedUp(ship);
        if (ship == null || ship.Owner.Team != Player.Team) {
            return;
        }
        // With A known and B, C unknown, a pickup grants B and stops; CanDrop checks only the last
        // entry because entries are granted in order.
        foreach (var discovery in discoveries) {
            if (discovery != null && !DiscoveryManager.HasPlayerDiscovered(discovery)) {
                DiscoveryManager.PlayerDiscovered(discovery);
                break;
            }
        }
    }
}
