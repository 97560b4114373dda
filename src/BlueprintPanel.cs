using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;

/// <summary>
/// Modal blueprint list over the shipyard: the stock blueprints and the player's own. The selected
/// blueprint can be built onto the ship (when its techs are researched and the ship's current
/// modules plus the hold pay for it), deleted if it is the player's own, and the current ship can
/// be saved as a new blueprint.
/// </summary>
public class BlueprintPanel : MonoBehaviour
{
    [Tooltip("Inactive row copied once per blueprint")]
    public UIButton blueprintButtonPrototype;
    public RectTransform blueprintList;
    [Tooltip("Name, description, cost and requirements of the selected blueprint")]
    public TextMeshProUGUI details;
    [Tooltip("Outcome of the last action, or why it was refused")]
    public TextMeshProUGUI message;
    public UIButton buildButton;
    public UIButton deleteButton;
    public TMP_InputField nameInput;
    public TMP_InputField descriptionInput;
    public UIButton saveButton;
    public UIButton closeButton;

    private ShipBlueprint _selected;
    private Dictionary<ShipBlueprint, UIButton> _rows = new Dictionary<ShipBlueprint, UIButton>();
    private ModalDialogue _modal;

    /// <summary>
    /// The shipyard the blueprints are built in; set when the shipyard opens.
    /// </summary>
    public ShipyardScreen Shipyard { get; set; }

    private ModalDialogue Modal
    {
        get
        {
            if (_modal == null)
            {
                _modal = GetComponent<ModalDialogue>();
            }
            return _modal;
        }
    }

    void Awake()
    {
        buildButton.Button.onClick.AddListener(BuildSelected);
        deleteButton.Button.onClick.AddListener(DeleteSelected);
        saveButton.Button.onClick.AddListener(SaveCurrent);
        closeButton.Button.onClick.AddListener(Close);
    }

    /// <summary>
    /// Reloads the blueprints (stock and from disk) and shows the list on top of the station.
    /// </summary>
    public void Open()
    {
        if (MetaUIManager.IsOpen(Modal) || Modal.IsOpen)
        {
            return;
        }

        MetaUIManager.OpenModal(Modal);
        SoundManager.PlayUI(UISound.PANEL_OPEN, 1f);
        message.text = string.Empty;
        Shipbuilder.RefreshBlueprints();
        BuildList();
        Refresh();
    }

    public void Close()
    {
        MetaUIManager.CloseModal(Modal);
    }

    /// <summary>
    /// Meant to be called when the hide animation ends.
    /// </summary>
    public void CloseComplete()
    {
        gameObject.SetActive(false);
    }

    public void Select(ShipBlueprint blueprint)
    {
        _selected = blueprint;
        message.text = string.Empty;
        Refresh();
    }

    /// <summary>
    /// Rebuilds the ship from the selected blueprint and closes the list. Refused while a required
    /// tech is missing or the resources fall short.
    /// </summary>
    public void BuildSelected()
    {
        if (_selected == null)
        {
            return;
        }

        string refusal = Refusal(_selected);
        if (refusal != null)
        {
            message.text = refusal;
            SoundManager.PlayUI(UISound.ERROR);
            return;
        }

        Shipyard.BuildBlueprint(_selected);
        SoundManager.PlayUI(UISound.MODULE_BUILD);
        Close();
    }

    /// <summary>
    /// Deletes the selected blueprint if it is one of the player's own.
    /// </summary>
    public void DeleteSelected()
    {
        if (_selected == null || !_selected.custom)
        {
            return;
        }

        message.text = "Deleted " + _selected.bluePrintName + ".";
        Shipbuilder.DeletePlayerBlueprint(_selected);
        _selected = null;
        BuildList();
        Refresh();
    }

    /// <summary>
    /// Saves the player's ship as a blueprint under the typed name; a blueprint of the same name is
    /// replaced. The name is also the file name, so it must be one.
    /// </summary>
    public void SaveCurrent()
    {
        string blueprintName = nameInput.text.Trim();
        if (blueprintName.Length == 0 || blueprintName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
        {
            message.text = "Enter a name for the blueprint (letters, digits and spaces).";
            SoundManager.PlayUI(UISound.ERROR);
            return;
        }

        Shipbuilder.CreatePlayerBlueprint(blueprintName, descriptionInput.text);
        Shipbuilder.RefreshBlueprints();
        message.text = "Saved " + blueprintName + ".";
        _selected = Shipbuilder.Blueprints.Find(blueprint => blueprint.custom && blueprint.bluePrintName == blueprintName);
        BuildList();
        Refresh();
    }

    /// <summary>
    /// What building the blueprint would cost, per commodity.
    /// </summary>
    private static Dictionary<Commodity, int> Cost(ShipBlueprint blueprint)
    {
        Dictionary<Commodity, int> cost = new Dictionary<Commodity, int>();
        foreach (ModuleData moduleData in blueprint.moduleData)
        {
            ShipModule prefab = Shipbuilder.GetPrefab(moduleData.prefabName);
            if (prefab == null)
            {
                continue;
            }
            foreach (CommodityQuantity item in prefab.buildCost)
            {
                int quantity;
                cost.TryGetValue(item.commodity, out quantity);
                cost[item.commodity] = quantity + item.quantity;
            }
        }
        return cost;
    }

    /// <summary>
    /// Why the blueprint cannot be built now, or null when it can. The current modules count as
    /// paid for, since building refunds them first.
    /// </summary>
    private string Refusal(ShipBlueprint blueprint)
    {
        if (!Player.Team.HasTech("_DEV_CHEAT"))
        {
            foreach (Technology tech in blueprint.techRequirements)
            {
                if (!Player.Team.HasTech(tech.name))
                {
                    return "Requires " + tech.techName + ".";
                }
            }
        }

        Dictionary<Commodity, int> total = Shipyard.GetPlayerTotalResources();
        foreach (KeyValuePair<Commodity, int> item in Cost(blueprint))
        {
            if (total[item.Key] < item.Value)
            {
                return "Need more " + GameUIManager.GetCommodityName(item.Key) + ".";
            }
        }
        return null;
    }

    private void BuildList()
    {
        foreach (UIButton row in _rows.Values)
        {
            row.gameObject.SetActive(false);
            Destroy(row.gameObject);
        }
        _rows.Clear();

        foreach (ShipBlueprint blueprint in Shipbuilder.Blueprints)
        {
            UIButton row = Instantiate(blueprintButtonPrototype, blueprintList, false);
            row.gameObject.SetActive(true);
            ShipBlueprint rowBlueprint = blueprint;
            row.Button.onClick.AddListener(() => Select(rowBlueprint));
            _rows[blueprint] = row;
        }

        if (_selected == null || !_rows.ContainsKey(_selected))
        {
            _selected = Shipbuilder.Blueprints.Count > 0 ? Shipbuilder.Blueprints[0] : null;
        }
    }

    private void Refresh()
    {
        foreach (KeyValuePair<ShipBlueprint, UIButton> pair in _rows)
        {
            string state = Refusal(pair.Key) == null ? "Can build" : "Cannot build";
            pair.Value.buttonLabel.text = string.Format("{0}{1} - {2}", pair.Key.bluePrintName, pair.Key.custom ? " (own)" : string.Empty, state);
            // The selected row is the one that cannot be clicked.
            pair.Value.Button.interactable = pair.Key != _selected;
        }

        if (_selected == null)
        {
            details.text = "No blueprints.";
            buildButton.Button.interactable = false;
            deleteButton.Button.interactable = false;
            return;
        }

        List<string> costs = new List<string>();
        foreach (KeyValuePair<Commodity, int> item in Cost(_selected))
        {
            costs.Add(item.Value + " " + GameUIManager.GetCommodityName(item.Key));
        }
        string text = string.Format("{0}\n{1}\nCost: {2}", _selected.bluePrintName, _selected.description, string.Join(", ", costs));
        string refusal = Refusal(_selected);
        if (refusal != null)
        {
            text += "\n" + refusal;
        }
        details.text = text;
        buildButton.Button.interactable = refusal == null;
        deleteButton.Button.interactable = _selected.custom;
    }
}
