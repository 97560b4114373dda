using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the shipyard's module list: the module's icon, name and cost. Clicking it makes the
/// module the shipyard's build selection.
/// </summary>
public class ModuleSelection : MonoBehaviour
{
    public Image icon;
    public TextMeshProUGUI moduleName;
    public TextMeshProUGUI cost;
    public Button button;

    [System.NonSerialized]
    public ShipyardScreen shipyard;

    private ShipModule _module;

    /// <summary>
    /// The module prefab this row offers.
    /// </summary>
    public ShipModule Module
    {
        get { return _module; }
        set
        {
            _module = value;
            icon.sprite = value.icon;
            moduleName.text = value.moduleName;
            List<string> costs = new List<string>();
            foreach (CommodityQuantity item in value.buildCost)
            {
                costs.Add(item.quantity + " " + item.CommodityName);
            }
            cost.text = string.Join(", ", costs);
        }
    }

    void Awake()
    {
        button.onClick.AddListener(Select);
    }

    /// <summary>
    /// Makes this row's module the build selection. With a gamepad, where the list is walked row by
    /// row, the list also scrolls to keep the row in view.
    /// </summary>
    public void Select()
    {
        shipyard.BuildSelection = Module;
        if (InputController.InputType == InputController.InputDevice.Gamepad)
        {
            shipyard.ScrollModuleListToSelection((RectTransform)transform);
        }
    }
}
