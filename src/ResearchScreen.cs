using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// Station area for research: lists the technologies of the tech branches that the player can see,
/// marks which are researched and which are available, and researches the selected one for its
/// research points.
/// </summary>
public class ResearchScreen : StationScreen
{
    /// <summary>
    /// The player's home faction (STARCOM) shares the player's research; Lua Respec takes a
    /// refunded tech back from both teams.
    /// </summary>
    const TeamId HOME_FACTION = TeamId.STARCOM;

    public List<TechBranch> branches = new List<TechBranch>();
    [Tooltip("Source of the localized tech names and descriptions; without one the asset texts show")]
    public TechnologyLocalizationSource techLocalization;
    public RectTransform techList;
    [Tooltip("Inactive row copied once per technology")]
    public UIButton techButtonPrototype;
    public TextMeshProUGUI researchPoints;
    [Tooltip("Name, cost, state and effects of the selected technology")]
    public TextMeshProUGUI details;
    public UIButton researchButton;

    private TechNode _selected;
    private Dictionary<TechNode, UIButton> _rows = new Dictionary<TechNode, UIButton>();

    public override void Open()
    {
        base.Open();
        // Wired here rather than in Awake, which StationScreen keeps for itself; removing first
        // keeps reopening from adding it twice.
        researchButton.Button.onClick.RemoveListener(ResearchSelected);
        researchButton.Button.onClick.AddListener(ResearchSelected);
        BuildList();
        Refresh();
    }

    public void Select(TechNode node)
    {
        _selected = node;
        Refresh();
    }

    /// <summary>
    /// Researches the selected technology when it is available, not yet researched and affordable:
    /// the points are spent, the tech goes to the player and the home faction, and the research
    /// event is raised.
    /// </summary>
    public void ResearchSelected()
    {
        if (_selected == null || _selected.PlayerResearched || !_selected.Available)
        {
            return;
        }

        Technology tech = GetTechnology(_selected);
        if (Player.ResearchPoints < tech.researchPoints)
        {
            SoundManager.PlayUI(UISound.ERROR);
            return;
        }

        Player.ResearchPoints -= tech.researchPoints;
        TechnologyManager.AddTech(Player.Team, tech);
        TechnologyManager.AddTech(TeamManager.GetTeam(HOME_FACTION), tech);
        SoundManager.PlayUI(UISound.COIN);
        GameEventManager.Research(tech);

        // Researching may make other technologies available.
        Refresh();
    }

    /// <summary>
    /// The runtime copy from TechnologyManager (which mods may have changed), or the asset when the
    /// manager has none.
    /// </summary>
    private static Technology GetTechnology(TechNode node)
    {
        Technology tech = TechnologyManager.GetTech(node.technology.name);
        return tech != null ? tech : node.technology;
    }

    private string TechName(Technology tech)
    {
        return Localized("_NAME", tech, tech.techName);
    }

    private string TechDescription(Technology tech)
    {
        return Localized("_DESCRIPTION", tech, tech.description);
    }

    /// <summary>
    /// The symbols are the ones TechnologyLocalizationSource exports.
    /// </summary>
    private string Localized(string suffix, Technology tech, string fallback)
    {
        if (techLocalization == null)
        {
            return fallback;
        }
        string text = LocalizationManager.GetLocalizedText(techLocalization.sourceId + "." + tech.name + suffix, true);
        return string.IsNullOrEmpty(text) ? fallback : text;
    }

    private string State(TechNode node)
    {
        if (node.PlayerResearched)
        {
            return "Researched";
        }
        if (node.Available)
        {
            return "Available";
        }
        Technology prerequisite = node.PreRequisite;
        return "Requires " + (prerequisite != null ? TechName(prerequisite) : node.preRequisiteTechId);
    }

    /// <summary>
    /// One row per technology the player can see, branch by branch; a node listed in two branches
    /// gets one row. A selection that is no longer listed falls back to the first available node.
    /// </summary>
    private void BuildList()
    {
        foreach (UIButton row in _rows.Values)
        {
            row.gameObject.SetActive(false);
            Destroy(row.gameObject);
        }
        _rows.Clear();

        foreach (TechBranch branch in branches)
        {
            foreach (TechNode node in branch.techNodes)
            {
                if (node.technology == null || !node.Visible || _rows.ContainsKey(node))
                {
                    continue;
                }

                UIButton row = Instantiate(techButtonPrototype, techList, false);
                row.gameObject.SetActive(true);
                TechNode rowNode = node;
                row.Button.onClick.AddListener(() => Select(rowNode));
                _rows[node] = row;
            }
        }

        if (_selected == null || !_rows.ContainsKey(_selected))
        {
            _selected = null;
            foreach (TechNode node in _rows.Keys)
            {
                if (node.Available && !node.PlayerResearched)
                {
                    _selected = node;
                    break;
                }
            }
        }
    }

    private void Refresh()
    {
        researchPoints.text = "Research Points: " + Player.ResearchPoints;

        foreach (KeyValuePair<TechNode, UIButton> pair in _rows)
        {
            Technology tech = GetTechnology(pair.Key);
            pair.Value.buttonLabel.text = string.Format("{0} ({1} RP) - {2}", TechName(tech), tech.researchPoints, State(pair.Key));
            // The selected row is the one that cannot be clicked.
            pair.Value.Button.interactable = pair.Key != _selected;
        }

        if (_selected == null)
        {
            details.text = "No technology selected.";
            researchButton.Button.interactable = false;
            return;
        }

        Technology selected = GetTechnology(_selected);
        string text = string.Format("{0}\n{1}\nCost: {2} RP\n{3}", TechName(selected), TechDescription(selected), selected.researchPoints, State(_selected));
        if (selected.statModifiers != null)
        {
            foreach (ConstantStatModifier modifier in selected.statModifiers)
            {
                text += string.Format("\n{0} {1:+0;-0;0}", modifier.stat, modifier.modifier);
            }
        }
        details.text = text;

        researchButton.Button.interactable = !_selected.PlayerResearched && _selected.Available
            && Player.ResearchPoints >= selected.researchPoints;
    }
}
