using UnityEngine;

/// <summary>
/// This mission node waits until another conversation is started before preceding,
/// which can be used to cascade events.
/// </summary>
public class AwaitConversationStarted : MissionNode
{
    public string convoId;

    public override void UpdateNode()
    {
        base.UpdateNode();
        // Matches only while that conversation is active on an update; a conversation started and
        // ended between checks is missed.
        if (convoId == ConversationManager.GetActiveConvoId())
        {
            MoveNext();
        }
    }
}
