/*
 * Extends the base slow update with gateway checks. It scans active persistents for a
 * NexusNavigator within 75 units of the player and teaches GATEWAY_ACTIVE lore when that object's
 * WarpNexus is active. While the player lacks NEXUS_NAVIGATOR tech, the first nearby gateway shows
 * gatewayNoNavigator once and sets a flag. With the tech, every listed gateway id is marked
 * discovered.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Mission", menuName = "Missions/Navigator Mission")]
public class NavigatorMission : MissionGraph {
    public CrewMessage gatewayNoNavigator;

    public List<string> discoveredGatewayIds;

    public override void SlowUpdate()
    {
        base.SlowUpdate();

        bool foundGateway = false;
        foreach (var persistent in GameWorld.ActivePersistents) {
            if (persistent == null) {
                continue;
            }

            var nav = persistent.GetComponent<NexusNavigator>();
            if (nav != null) {
                if (Vector3.Distance(Player.PlayerPosition, persistent.Position) < 75f) {
                    foundGateway = true;
                    if (persistent.GetComponent<WarpNexus>().active && !LoreManager.PlayerKnows(Lore.GATEWAY_ACTIVE)) {
                        LoreManager.TellPlayer(Lore.GATEWAY_ACTIVE);
                    }
                }
            }
        }
        // The flag limits the message to once per run. While another crew message is visible the
        // check fails, and the message is tried again on a later slow update.
        if (foundGateway && !GetFlag("GATEWAY_FOUND") && !Player.PlayerHasTech("NEXUS_NAVIGATOR") && !GameUIManager.IsCrewMessageVisible) {
            SetFlag("GATEWAY_FOUND");
            GameUIManager.CrewMessage = gatewayNoNavigator;
        }

        if (Player.PlayerHasTech("NEXUS_NAVIGATOR")) {
            // This runs on every slow update while the tech is owned, not just once.
            foreach (var gatewayId in discoveredGatewayIds) {
                GameWorld.MarkDiscovered(gatewayId);
            }
        }
    }
}
