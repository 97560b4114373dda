/*
 * Serializable commodity-and-count pair used for starting resources and ship save data;
 * CommodityName gets its display text from CommodityUtil.
 */
using System;
using UnityEngine;

[Serializable]
public struct CommodityQuantity {

    public Commodity commodity;
    public int quantity;

    public CommodityQuantity(Commodity commodity, int amount) {
        this.commodity = commodity;
        this.quantity = amount;
    }

    public string CommodityName {
        get {
            return CommodityUtil.CommodityName(commodity);
        }
    }
}
