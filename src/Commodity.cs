/// <summary>
/// Resources held in ship cargo, traded and spent on modules. Names are parsed from Lua
/// (Give/Take) and used as localization keys ("COMMODITIES.&lt;name&gt;"). Values are stored in
/// saves (ShipCommodityData, trade data), so each member keeps its number.
/// </summary>
public enum Commodity
{
    /// <summary>
    /// No commodity; 0, so an unset field reads as nothing (CommodityTooltip hides for it).
    /// </summary>
    NOTHING = 0,
    CREW = 1,
    RESEARCH_POINTS = 2,
    FUEL = 3,
    FOOD = 4,
    MISSILES = 5,
    DRONES = 6,
    TITANIUM = 10,
    COBALT_60 = 11,
    YTTRIUM = 12,
    PLATINUM = 13,
    GOLD = 14,
    ADAMANTINE = 15,
    CHIRALITE = 16,
    NEUTRONIUM = 17,
}
