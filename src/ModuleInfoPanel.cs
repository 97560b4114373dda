using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// Shipyard side panel describing a module: the one chosen to build (its cost against the hold), or
/// one installed on the ship (its health and what recycling it returns). With neither it shows a
/// short guide.
/// </summary>
public class ModuleInfoPanel : MonoBehaviour
{
    public TextMeshProUGUI title;
    public TextMeshProUGUI description;
    public TextMeshProUGUI stats;
    public TextMeshProUGUI cost;

    public string defaultTitle = "Shipyard";
    [TextArea(3, 6)]
    public string defaultText = "Choose a module from the list, then click a highlighted slot next to the ship to build it. Right-click a module on the ship to recycle it.";

    public void ShowDefault()
    {
        title.text = defaultTitle;
        description.text = defaultText;
        stats.text = string.Empty;
        cost.text = string.Empty;
    }

    /// <summary>
    /// A module to build (a prefab); null shows the guide.
    /// </summary>
    public void ShowBuildDetails(ShipModule module)
    {
        if (module == null)
        {
            ShowDefault();
            return;
        }

        ShowModule(module);
        stats.text = module.StatsDescription;

        List<string> lines = new List<string>();
        foreach (CommodityQuantity item in module.buildCost)
        {
            lines.Add(string.Format("{0} {1} ({2} in the hold)", item.quantity, item.CommodityName, Player.GetResourceQty(item.commodity)));
        }
        if (module.techPrerequisite != null && !Player.Team.HasTech(module.techPrerequisite.name))
        {
            lines.Add("Requires " + module.techPrerequisite.techName);
        }
        cost.text = "Cost: " + string.Join(", ", lines);
    }

    /// <summary>
    /// A module installed on the ship.
    /// </summary>
    public void ShowInstanceDetails(ShipModule module)
    {
        ShowModule(module);
        stats.text = string.Format("Condition: {0:F0} / {1:F0}\n{2}", module.Health.current, module.Health.maxHealth, module.StatsDescription);

        List<string> lines = new List<string>();
        foreach (CommodityQuantity item in module.buildCost)
        {
            lines.Add(item.quantity + " " + item.CommodityName);
        }
        cost.text = "Recycling returns: " + string.Join(", ", lines);
    }

    private void ShowModule(ShipModule module)
    {
        title.text = module.moduleName;
        description.text = module.description;
    }
}
