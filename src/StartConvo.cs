/*
 * Mission step that opens a conversation window for the actor using convoId, then restores the
 * actor's previous entry and advances.
 */
using UnityEngine;

public class StartConvo : MissionNode
{
    public ActorId actorId;
    public string convoId;
    public string title = "Channel Open";

    public override void UpdateNode()
    {
        base.UpdateNode();

        string oldConvo = string.Empty;
        // When the actor had no entry, TryGetValue sets oldConvo to null, so the restore stores
        // null.
        ConversationManager.Instance.actorConversations.TryGetValue(actorId, out oldConvo);
        ConversationManager.Instance.actorConversations[actorId] = convoId;
        ConversationManager.OpenConversation(actorId, title);
        ConversationManager.Instance.actorConversations[actorId] = oldConvo;
        MoveNext();
    }
}
