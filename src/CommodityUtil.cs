/*
 * Turns a Commodity value into display text, preferring the localized string and falling back to a
 * fixed English name.
 */
using UnityEngine;

public class CommodityUtil {

    public static string CommodityName(Commodity comm) {
        // The lookup key is the enum member's name under COMMODITIES, so Commodity.COBALT_60 gives
        // the key COMMODITIES.COBALT_60.
        var localizedCommodity = LocalizationManager.GetLocalizedText(string.Format("COMMODITIES.{0}", comm.ToString()));
        // A null or empty localization result falls through to the built-in English names below,
        // so untranslated commodities still show readable text.
        if (!string.IsNullOrEmpty(localizedCommodity)) {
            return localizedCommodity;
        }
        switch (comm) {
            case Commodity.ADAMANTINE:
                return "Adamantine";
            case Commodity.CHIRALITE:
                return "Chiralite";
            case Commodity.COBALT_60:
                return "Cobalt-60";
            case Commodity.CREW:
                return "Crew";
            case Commodity.FOOD:
                return "Food";
            case Commodity.FUEL:
                return "Fuel";
            case Commodity.GOLD:
                return "Gold";
            case Commodity.MISSILES:
                return "Missiles";
            case Commodity.NEUTRONIUM:
                return "Neutronium";
            case Commodity.PLATINUM:
                return "Platinum";
            case Commodity.RESEARCH_POINTS:
                return "Research Points";
            case Commodity.TITANIUM:
                return "Titanium";
            case Commodity.YTTRIUM:
                return "Yttrium";
            // Any enum value with no case here and no localized string shows as Unknown Commodity.
            default:
                return "Unknown Commodity";
        }
    }
}
