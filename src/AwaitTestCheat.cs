/*
 * This is a test-only gate. On entry it tells the player in the game log to press the slash key,
 * and it advances on the frame that key goes down.
 */
using UnityEngine;

public class AwaitTestCheat : MissionNode
{
    public override void OnEnter()
    {
        base.OnEnter();
        Manager<GameUIManager>.Instance.log.LogItem("Press / to advance to next test stage.");
    }

    public override void UpdateNode()
    {
        base.UpdateNode();
        if (Input.GetKeyDown(KeyCode.Slash))
        {
            MoveNext();
        }
    }
}
