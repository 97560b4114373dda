/*
 * Each time it runs, this node may remove one crew member and log the loss, then it advances.
 */
using UnityEngine;

public class CrewLostNode : MissionNode
{
    public bool percentageBased = true;
    public string logMessage = "1 crew killed";

    public override void UpdateNode()
    {
        base.UpdateNode();
        // Without a player ship the node waits instead of advancing.
        if (Player.PlayerShip == null)
        {
            return;
        }
        float chancePerSecond = 1.0f;
        if (percentageBased)
        {
            // The chance is current crew divided by maximum crew. For example, 5 of 20 crew gives
            // 0.25, and a full ship gives 1. With percentageBased off, the chance stays at 1.
            chancePerSecond = (float)Player.GetResourceQty(Commodity.CREW) / Player.PlayerShip.Stats.GetStatValue(Stat.MAX_CREW);
        }
        if (Random.Range(0f, 1f) < chancePerSecond)
        {
            Player.AdjustResourceQty(Commodity.CREW, -1);
            Manager<GameUIManager>.Instance.log.LogItem(logMessage);
        }
        MoveNext();
    }
}
