using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Handles trade interactions between the player and teams
/// </summary>
public class TradeManager : Manager<TradeManager>, ISaveable<List<TradePartnerData>>
{
    #region Fields
    private Dictionary<string, TradePartner> tradePartners;
    [ReadOnly] public List<TradePartner> debugPartners = new List<TradePartner>();
    #endregion

    #region Methods
    /// <summary>
    /// Get the trade partner by the ID
    /// </summary>
    /// <param name="teamId"></param>
    /// <param name="sector"></param>
    /// <returns></returns>
    public static TradePartner GetTradePartner(TeamId teamId, GameSector sector)
    {
        // Create a new partner if there isn't one for this team/sector pair
        string partnerId = GetPartnerId(teamId, sector.SectorId);
        TradePartner partner = null;
        // Throws if no save has been loaded yet, since tradePartners is only created in
        // LoadFromData.
        Instance.tradePartners.TryGetValue(partnerId, out partner);
        if (partner == null)
        {
            Debug.Log("No partner '" + partnerId + "' creating new");
            partner = Instance.GeneratePartner(teamId, sector);
            Instance.tradePartners[partner.PartnerId] = partner;
            Instance.debugPartners.Add(partner);
        }

        return partner;
    }

    /// <summary>
    /// Get the ID for a partner for a team/sector
    /// </summary>
    /// <param name="teamId"></param>
    /// <param name="sectorId"></param>
    /// <returns></returns>
    public static string GetPartnerId(TeamId teamId, string sectorId)
    {
        // Example: team PLAYER in sector "A1" gives "PLAYER::A1"; the same key is rebuilt from
        // PartnerId.
        return $"{teamId}::{sectorId}";
    }

    /// <summary>
    /// Get a new partner
    /// </summary>
    /// <param name="teamId"></param>
    /// <param name="sector"></param>
    /// <returns></returns>
    private TradePartner GeneratePartner(TeamId teamId, GameSector sector)
    {
        TradePartner partner = new TradePartner();
        partner.teamId = teamId;
        partner.sectorId = sector.SectorId;
        partner.GenerateTargetQuantities();
        return partner;
    }
    #endregion

    #region Save/Load
    /// <summary>
    /// Get save data
    /// </summary>
    /// <returns></returns>
    public List<TradePartnerData> GetSaveData()
    {
        List<TradePartnerData> partners = new List<TradePartnerData>();
        if (tradePartners != null)
        {
            foreach (TradePartner partner in tradePartners.Values)
            {
                partners.Add(partner.GetSaveData());
            }
        }

        return partners;
    }

    /// <summary>
    /// Load from save data
    /// </summary>
    /// <param name="data"></param>
    public void LoadFromData(List<TradePartnerData> data)
    {
        // A fresh dictionary drops all partners; debugPartners is not cleared, so repeated loads
        // accumulate entries there.
        tradePartners = new Dictionary<string, TradePartner>();

        foreach (var partnerData in data)
        {
            TradePartner partner = new TradePartner();
            // Only current stock and timing are restored; targets are rerolled inside
            // LoadFromData.
            partner.LoadFromData(partnerData);
            tradePartners[partner.PartnerId] = partner;
            debugPartners.Add(partner);
        }
    }
    #endregion
}
