using UnityEngine;

/// <summary>
/// Halts the mission graph until the next update after there is no active conversation for the actor.
/// </summary>
public class AwaitDialogueClear : MissionNode
{
    public ActorId actor;
    public float minimumClearTime = 0f;

    /// <summary>
    /// Not reset on entry, so a repeat visit keeps time left from before.
    /// </summary>
    float timer = 0f;

    /// <summary>
    /// Advances after the actor has had no conversation, or "DEFAULT", for longer than
    /// minimumClearTime real seconds; any conversation resets the wait.
    /// </summary>
    public override void UpdateNode()
    {
        base.UpdateNode();
        var convo = ConversationManager.GetActorConversation(actor);
        if (convo == string.Empty || convo == "DEFAULT" || convo == null)
        {
            timer += Time.unscaledDeltaTime;
            if (timer > minimumClearTime)
            {
                MoveNext();
            }
        }
        else
        {
            timer = 0f;
        }
    }
}
