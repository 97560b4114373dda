/*
 * Adjusts the player ship's commodities by each listed quantity in turn, then advances.
 */
using System.Collections.Generic;
using UnityEngine;

public class GiveResources : MissionNode
{
    public List<CommodityQuantity> resources;

    public override void UpdateNode()
    {
        base.UpdateNode();
        foreach (CommodityQuantity cqty in resources)
        {
            Player.PlayerShip.Commodities.Adjust(cqty.commodity, cqty.quantity);
        }
        MoveNext();
    }
}
