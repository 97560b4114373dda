/*
 * Exposes three public handlers, each opening a conversation through ConversationManager with a
 * fixed actor id and speaker label; the three button fields are declared but not used here.
 */
using UnityEngine;

public class CommandScreen : StationScreen
{
    public UIButton commanderButton;
    public UIButton researcherButton;
    public UIButton engineerButton;

    public void HailCommander()
    {
        ConversationManager.OpenConversation(ActorId.STATION, "Cdre Miranda Price");
    }
    public void HailResearch()
    {
        ConversationManager.OpenConversation(ActorId.RESEARCH, "Lt. Cmd. Victor Pilman");
    }
    public void HailEngineering()
    {
        ConversationManager.OpenConversation(ActorId.SHIPYARD, "Lt. John Chiang");
    }
}
