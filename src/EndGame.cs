/*
 * Calls the meta manager's end-game routine, then advances the graph.
 */
using UnityEngine;

public class EndGame : MissionNode
{
    public override void UpdateNode()
    {
        base.UpdateNode();
        MetaManager.EndGame();
        MoveNext();
    }
}
