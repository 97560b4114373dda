using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class representing an in-system trader
/// </summary>
public class TradePartner : ISaveable<TradePartnerData>
{
    // Fields
    public TeamId teamId;
    public string sectorId;
    private float lastUpdateTime;
    private Team _team;

    // Properties
    public string PartnerId => TradeManager.GetPartnerId(teamId, sectorId);

    public Team Team
    {
        get
        {
            // The team is resolved once and cached; a null result is retried on the next access.
            if ( _team == null )
            {
                _team = TeamManager.GetTeam( teamId );
            }

            return _team;
        }
    }
    #region Targets
    public Dictionary<Commodity, int> targetQuantities = new Dictionary<Commodity, int>();
    #endregion

    #region Current state
    private Dictionary<Commodity, int> currentQuantities = new Dictionary<Commodity, int>();
    #endregion

    #region Trade quantities
    /// <summary>
    /// Get the current available quantity for the given commodity
    /// </summary>
    /// <param name="commodity"></param>
    /// <returns></returns>
    public int GetAvailable( Commodity commodity )
    {
        int available = 0;
        currentQuantities.TryGetValue( commodity, out available );
        return available;
    }

    /// <summary>
    /// Change the quantity for the given commodity
    /// </summary>
    /// <param name="commodity"></param>
    /// <param name="delta"></param>
    public void ChangeCurrent(Commodity commodity, int delta)
    {
        int current = 0;
        currentQuantities.TryGetValue(commodity, out current);
        current += delta;
        // Stock is clamped at zero with a warning, so overselling cannot drive it negative.
        if (current < 0)
        {
            Debug.LogWarning(this + " set to negative " + commodity);
            current = 0;
        }
        currentQuantities[commodity] = current;
    }

    /// <summary>
    /// Get the price of the commodity from the player's perspective
    /// </summary>
    /// <param name="commodity"></param>
    /// <returns></returns>
    public float GetPlayerSellPrice( Commodity commodity )
    {
        int current = 0;
        // TryGetValue overwrites target with 0 when the commodity has no target, so the initial 1
        // has no effect.
        int target = 1;
        currentQuantities.TryGetValue( commodity, out current );
        targetQuantities.TryGetValue( commodity, out target );
        float supplyMod = 1;
        // Price drops only when overstocked, by the cube root of target over stock. Example:
        // target 100, stock 800 gives 0.5 of base price.
        if ( current > target && target > 0 )
        {
            // More than target, lower the price
            supplyMod = (float)Math.Pow((float)target / current, 0.333f);
        }
        
        float basePrice = Team.GetExchange( commodity );
        return basePrice * supplyMod;
    }

    /// <summary>
    /// Get the price to sell given quantity
    /// </summary>
    /// <param name="com"></param>
    /// <param name="qty"></param>
    /// <returns></returns>
    public int GetQtySellPrice( Commodity com, int qty )
    {
        return Mathf.FloorToInt( GetPlayerSellPrice( com ) * qty );
    }

    /// <summary>
    /// Get the price to buy given quantity
    /// </summary>
    /// <param name="com"></param>
    /// <param name="qty"></param>
    /// <returns></returns>
    public int GetQtyBuyPrice( Commodity com, int qty )
    {
        // Round in the player's favor
        return Mathf.CeilToInt(GetBuyPrice(com) * qty - 0.001f);
    }

    /// <summary>
    /// Get the price of the commodity from the player's perspective
    /// </summary>
    /// <param name="commodity"></param>
    /// <returns></returns>
    public float GetBuyPrice(Commodity commodity)
    {
        int current = 0;
        int target = 1;
        currentQuantities.TryGetValue(commodity, out current);
        targetQuantities.TryGetValue(commodity, out target);
        float supplyMod = 1;
        // Price rises only when understocked, by the cube root; empty stock leaves the modifier at
        // 1. Example: target 800, stock 100 gives twice base price before profit.
        if (target > current && current > 0)
        {
            // Less than target, raise the price
            supplyMod = (float)Math.Pow((float)target / current, 0.333f);
        }

        float basePrice = Team.GetExchange(commodity);
        float profitMod = Team.ProfitMultiplier;
        return basePrice * profitMod * supplyMod;
    }
    #endregion

    #region Methods
    /// <summary>
    /// Generate the Target Quantities
    /// </summary>
    public void GenerateTargetQuantities()
    {
        targetQuantities = new Dictionary<Commodity, int>();
        foreach (CommodityPrice cp in Team.startingPrices)
        {
            // Target is about 1000 times the squared quantity multiplier divided by the price,
            // give or take 20 percent. Example: multiplier 1, price 10 gives about 100 units.
            float rand = UnityEngine.Random.Range(0.8f, 1.2f);
            // Big enough to avoid exponential increase on first buy
            int target = (int) (rand * 1000 * Team.tradeQuantityMultiplier * Team.tradeQuantityMultiplier / cp.price);

            // Raise production if this is a prefered resource
            if ( cp.commodity == Team.preferedResource )
            {
                target *= 10;
            }
            targetQuantities[cp.commodity] = target;
        }
    }

    /// <summary>
    /// Update current commodity tally
    /// </summary>
    public void UpdateCurrentQuantities()
    {
        // If never updated, randomize around the targets
        if (lastUpdateTime == 0 )
        {
            foreach (KeyValuePair<Commodity, int> pair in targetQuantities)
            {
                float rand = UnityEngine.Random.Range(0.9f, 1.1f);
                currentQuantities[pair.Key] = (int)(rand * pair.Value);
            }
            lastUpdateTime = GameManager.GameTime;
        }
        else
        {
            // Step toward the target once per minute of game time, up to 20 steps
            int updates = (int)((GameManager.GameTime - lastUpdateTime) / 60);
            if ( updates > 0 )
            {
                if ( updates > 20 )
                {
                    updates = 20;
                }
                for ( ; updates > 0; updates-- )
                {
                    foreach (KeyValuePair<Commodity, int> pair in targetQuantities)
                    {
                        // Skip if unknown commodity
                        if (!currentQuantities.ContainsKey(pair.Key))
                        {
                            continue;
                        }

                        int current = currentQuantities[pair.Key];

                        // Each step moves a random fraction of the gap (sqrt of 0.1 to 10, so
                        // about 0.32 to 3.16 twentieths) plus noise of up to 10 percent of target;
                        // the result is not clamped, so it can overshoot or fall below zero.
                        float diff = ((float)pair.Value - current) / 20f;
                        float shift = Mathf.Sqrt( UnityEngine.Random.Range(0.1f, 10f) ) * diff;
                        float noise = UnityEngine.Random.Range(-0.1f, 0.1f) * pair.Value;
                        current += (int)(shift + noise);
                        currentQuantities[pair.Key] = current;
                    }
                }

                // Only set after at least one step, so partial minutes accumulate rather than
                // being discarded.
                lastUpdateTime = GameManager.GameTime;
            }
        }
    }
    #endregion

    #region Save/Load
    public TradePartnerData GetSaveData()
    {
        TradePartnerData data = new TradePartnerData();
        data.teamId = teamId;
        data.sectorId = sectorId;
        data.lastUpdate = lastUpdateTime;
        foreach ( var pair in currentQuantities )
        {
            CommodityQuantity cq = new CommodityQuantity( pair.Key, pair.Value );
            data.commodities.Add( cq );
        }

        return data;
    }

    public void LoadFromData(TradePartnerData data)
    {
        teamId = data.teamId;
        sectorId = data.sectorId;
        lastUpdateTime = data.lastUpdate;
        currentQuantities = new Dictionary<Commodity, int>();
        foreach ( var cq in data.commodities )
        {
            currentQuantities[cq.commodity] = cq.quantity;
        }

        GenerateTargetQuantities();
    }
    #endregion
}

/// <summary>
/// Serializable data to store for Trade relationships
/// </summary>
#region Save/Load
[Serializable]
public class TradePartnerData
{
    // Filth
    public TeamId teamId;
    public string sectorId = string.Empty;
    public float lastUpdate;
    public List<CommodityQuantity> commodities = new List<CommodityQuantity>();
}
#endregion
