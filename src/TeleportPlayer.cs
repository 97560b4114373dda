/*
 * Mission step that jumps the player ship either to destination or to the super coordinates of the
 * persistent named destinationId, when an id is given. It waits until a player ship and GameWorld
 * exist, then advances even if the id was not found.
 */
using UnityEngine;

public class TeleportPlayer : MissionNode
{
    public SuperCoordinates destination;
    public string destinationId;

    public override void UpdateNode()
    {
        base.UpdateNode();

        if (Player.PlayerShip != null && Manager<GameWorld>.Exists)
        {
            if (!string.IsNullOrEmpty(destinationId))
            {
                SuperCoordinates target = GameWorld.GetPersistentSuperCoordinates(destinationId);
                if (target != null)
                {
                    // Moves the landing point 50 units back along local x from the target.
                    target.localX -= 50;
                    Player.JumpToSuperCoordinates(target);
                }
                else
                {
                    Debug.LogWarning("Unable to find target '" + destinationId + "'");
                }
            }
            else
            {
                Player.JumpToSuperCoordinates(destination);
            }

            MoveNext();
        }
    }
}
