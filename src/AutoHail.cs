/*
 * Each update, unless a scene transition is under way, scans the active ships for one whose alien
 * interactable belongs to the configured actor and lies within range of the player. It then starts
 * that ship's conversation and advances. Only the first matching ship in range is hailed.
 */
using UnityEngine;

/// <summary>
/// When a ship is in range, hail them up, possibly with a specific conversation.
/// </summary>
public class AutoHail : MissionNode
{
    public ActorId actor;
    public float range;
    public string conversationId;

    public override void UpdateNode()
    {
        base.UpdateNode();
        if (GameManager.Transition != null)
        {
            return; // Ignore while transitioning to another scene
        }

        foreach (Ship ship in GameWorld.ActiveShips)
        {
            if (ship.AlienInteractable != null && ship.AlienInteractable.actor == actor)
            {
                float distance = Vector3.Distance(Player.PlayerPosition, ship.Position);
                if (distance < range)
                {
                    if (!string.IsNullOrEmpty(conversationId))
                    {
                        // The actor's current conversation is saved, swapped for the configured
                        // one only while StartConversation runs, and then restored, so later hails
                        // of this actor use its earlier conversation.
                        var activeId = ConversationManager.GetActorConversation(actor);
                        ConversationManager.SetActorConversation(actor, conversationId);
                        ship.AlienInteractable.StartConversation();
                        ConversationManager.SetActorConversation(actor, activeId);
                        MoveNext();
                    }
                    else
                    {
                        ship.AlienInteractable.StartConversation();
                        MoveNext();
                    }
                    break;
                }
            }
        }
    }
}
