/*
 * Builds the player ship's stat text from three summary lines (size, crew, module count), then one
 * line per entry of shownStats in list order, joined with newlines. Refresh is not called from
 * this class, so the text stays as it was until something outside calls it. Labels and values are
 * both derived from the stat's enum name, and numbers use the invariant culture.
 */
using System.Collections.Generic;
using System.Globalization;
using TMPro;
using UnityEngine;

/// <summary>
/// Lists the player ship's figures: size, crew and modules, then the chosen stats. Stats named
/// _100 are stored as hundredths and shown as decimals (ENERGY_PRODUCTION_100 of 250 reads 2.50).
/// </summary>
public class ShipStatDisplay : MonoBehaviour
{
    public TextMeshProUGUI stats;
    [Tooltip("Stats listed after the ship summary, in this order")]
    public List<Stat> shownStats = new List<Stat>
    {
        Stat.ARMOR,
        Stat.ENERGY_RESERVES,
        Stat.ENERGY_PRODUCTION_100,
        Stat.ENGINE_THRUST,
        Stat.PLASMA_DAMAGE,
        Stat.PLASMA_RANGE,
        Stat.MISSILES_DAMAGE,
        Stat.DETECTION_RANGE,
        Stat.SURVEY_SPEED,
        Stat.REPAIR_RATE_100,
    };

    public void Refresh()
    {
        Ship ship = Player.PlayerShip;
        // With no player ship the text is cleared rather than left showing an old ship.
        if (ship == null)
        {
            stats.text = string.Empty;
            return;
        }

        List<string> lines = new List<string>();
        lines.Add(string.Format("Size: {0} / {1}", ship.Size, ship.Stats.GetStatValue(Stat.MAX_SHIP_SIZE)));
        lines.Add(string.Format("Crew: {0} / {1}", ship.Commodities.Crew, ship.Stats.GetStatValue(Stat.MAX_CREW)));
        lines.Add(string.Format("Modules: {0}", ship.Modules.Count));
        foreach (Stat stat in shownStats)
        {
            lines.Add(StatLabel(stat) + ": " + StatValue(stat, ship.Stats.GetStatValue(stat)));
        }
        stats.text = string.Join("\n", lines);
    }

    /// <summary>
    /// ENERGY_PRODUCTION_100 becomes "Energy Production".
    /// </summary>
    private static string StatLabel(Stat stat)
    {
        string name = stat.ToString();
        if (name.EndsWith("_100"))
        {
            // Drops the four characters of "_100", so only the scale marker goes and the rest of
            // the name stays.
            name = name.Substring(0, name.Length - 4);
        }
        // Lowercasing first is needed because ToTitleCase leaves all-capital words as they are.
        return CultureInfo.InvariantCulture.TextInfo.ToTitleCase(name.Replace('_', ' ').ToLowerInvariant());
    }

    private static string StatValue(Stat stat, int value)
    {
        if (stat.ToString().EndsWith("_100"))
        {
            // The hundredths become a decimal with two places and always a dot, e.g. 250 becomes
            // 2.50.
            return (value * 0.01f).ToString("F2", CultureInfo.InvariantCulture);
        }
        return value.ToString(CultureInfo.InvariantCulture);
    }
}
