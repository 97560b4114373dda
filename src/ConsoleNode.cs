/*
 * Writes text to the game UI log, then advances immediately.
 */
using UnityEngine;

public class ConsoleNode : MissionNode
{
    public string text;
    
    public override void UpdateNode()
    {
        base.UpdateNode();
        GameUIManager.LogMessage(text);
        MoveNext();
    }
}
