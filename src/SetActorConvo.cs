/*
 * Assigns a conversation to an actor. Without waitForClear this happens at once. With
 * waitForClear, it waits until the actor's conversation has been empty, null, DEFAULT or already
 * this one for longer than minimumClearTime unscaled seconds.
 */
using UnityEngine;

public class SetActorConvo : MissionNode
{
    public ActorId actor;
    public string conversationId;

    public bool waitForClear;
    public float minimumClearTime;
    /// <summary>
    /// This timer grows only while the actor is clear, and it is not reset when the actor becomes
    /// busy again.
    /// </summary>
    float timer;

    public override void UpdateNode()
    {
        base.UpdateNode();

        // If waiting for clear, only set the convo once the previous is done.

        if (waitForClear)
        {
            string currentConvo = ConversationManager.GetActorConversation(actor);
            if (currentConvo == string.Empty || currentConvo == "DEFAULT" || currentConvo == null || currentConvo == conversationId)
            {
                timer += Time.unscaledDeltaTime;
                if (timer > minimumClearTime)
                {
                    ConversationManager.SetActorConversation(actor, conversationId);
                    MoveNext();
                }
            }
        }
        else
        {
            ConversationManager.SetActorConversation(actor, conversationId);
            MoveNext();
        }
    }
}
