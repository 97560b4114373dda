/*
 * On each slow tick, it needs three things: the team's disposition toward the player is at least
 * minDisposition, no transition is under way, and minDelay game seconds have passed since the
 * mission's last hail. It then looks for an active ship whose interactable actor is the team's
 * default actor and which is closer than minDistance. The first such ship gets the conversation
 * set and started, the hail time is stored in the mission, and the node advances.
 */
using UnityEngine;

public class PeriodicHail : MissionNode
{
    public TeamId teamId;
    public string conversationId;
    public float minDisposition;
    public float minDistance = 90.0f;
    public float minDelay = 300.0f;

    public override void OnEnter()
    {
        base.OnEnter();
    }

    public override void SlowUpdate()
    {
        base.SlowUpdate();

        // Check disposition
        float disposition = TeamManager.GetDisposition(teamId, TeamId.PLAYER);
        if (disposition < minDisposition)
        {
            return;
        }

        // No hails during transitions
        if (GameManager.Transition != null)
        {
            return;
        }

        // Check delay
        float lastHail = Mission.GetValue("LAST_HAIL");
        if (GameManager.GameTime < lastHail + minDelay)
        {
            return;
        }

        // Find nearby alien
        foreach (Ship ship in GameWorld.ActiveShips)
        {
            ActorId actorId = ConversationManager.GetDefaultActor(teamId);
            if (ship.AlienInteractable != null && ship.AlienInteractable.actor == actorId)
            {
                float dist = Vector3.Distance(Player.PlayerPosition, ship.Position);
                if (dist < minDistance)
                {
                    ConversationManager.SetActorConversation(actorId, conversationId);
                    // The hail time is stored as whole seconds.
                    Mission.SetValue("LAST_HAIL", (int)GameManager.GameTime);
                    ship.AlienInteractable.StartConversation();
                    // One hail a tick: the loop stops once the node has advanced.
                    MoveNext();
                    break;
                }
            }
        }
    }
}
