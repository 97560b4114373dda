using System;

/// <summary>
/// A team's starting price for one commodity (Team.startingPrices); TradePartner derives its
/// target stock from it.
/// </summary>
[Serializable]
public class CommodityPrice
{
    public Commodity commodity;
    public float price;
}
