using UnityEngine;

/// <summary>
/// Waits till the conversation isn't something important and then sets the active conversation
/// and clears it when done
/// </summary>
public class SetConvoAwaitAndClear : MissionNode
{
    /// <summary>
    /// The conversation is only set once the actor's current one has been idle or harmless for
    /// longer than minimumClearTime, measured in unscaled seconds.
    /// </summary>
    public ActorId actor;
    public string conversationId;

    public float minimumClearTime;

    [System.NonSerialized]
    float timer;

    [System.NonSerialized]
    bool convoSet;

    public override void OnEnter()
    {
        base.OnEnter();

        // Reset on every entry so that a node entered again waits afresh instead of reusing the
        // old state.
        convoSet = false;
        timer = 0;

        if (actor == ActorId.NONE)
        {
            Debug.LogWarning(this + " can't do anything without an actor");
        }
    }

    public override void UpdateNode()
    {
        base.UpdateNode();

        string actorConvo = ConversationManager.GetActorConversation(actor);
        if (!convoSet)
        {
            // actor doesn't have an important conversation so we can take the stage
            if (actorConvo == string.Empty || actorConvo == "DEFAULT" || actorConvo == null || actorConvo == conversationId)
            {
                // Unscaled time keeps the wait running while the game is paused or slowed.
                timer += Time.unscaledDeltaTime;
                
                // once we've had the convo set long enough we start!
                if (timer > minimumClearTime)
                {
                    ConversationManager.SetActorConversation(actor, conversationId);

                    if (actor == ActorId.STATION)
                    {
                        GameUIManager.Instance.stationScreen.CommanderAttract();
                    }
                    else if (actor == ActorId.RESEARCH)
                    {
                        GameUIManager.Instance.stationScreen.ResearcherAttract();
                    }
                    else if (actor == ActorId.SHIPYARD)
                    {
                        GameUIManager.Instance.stationScreen.EngineerAttract();
                    }
                    convoSet = true;
                }
            }
            else
            {
                // Any important conversation that shows up restarts the whole wait, so the clear
                // time has to pass without a break.
                timer = 0;
            }
        }

        // we started some conversation
        if (ConversationManager.GetActiveConvoId() == conversationId)
        {
            // clear the convo so we don't do anything more
            ConversationManager.SetActorConversation(actor, string.Empty);
            // This check runs even before convoSet, so if the conversation is already active the
            // actor is cleared and the node moves on at once.
            MoveNext();
        }
    }
}
