/*
 * Serializable record for one purchasable lore entry: price, prerequisite, menu and result text,
 * discovery and mission.
 */
using UnityEngine;

[System.Serializable]
public class BuyableLore
{
    public Lore loreId;
    public int price;
    public Lore lorePrerequisite;
    public string menuText;
    [TextArea(8, 64)]
    public string buyResultText;
    public Discovery buyDiscovery;
    public MissionGraph buyMission;
}
