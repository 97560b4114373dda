/*
 * A ship status panel whose title is the player's ship name and whose stats display refreshes on
 * every Open.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ShipStatusPanel : ShipAreaPanel
{
    public ShipStatDisplay shipStats;

    public override string Title
    {
        get
        {
            return Manager<Player>.Instance.shipName;
        }
    }

    public override void Open()
    {
        base.Open();

        shipStats.Refresh();
    }
}
