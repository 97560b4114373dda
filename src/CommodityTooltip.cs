/*
 * Builds and shows a tooltip for one commodity: its icon, its name, a localized description, and a
 * list of the ship modules whose build cost uses it. Setting Commodity fills the text and opens
 * the tooltip through the Animator; setting it to Commodity.NOTHING closes it instead. The open
 * flag keeps SHOW and HIDE from being triggered twice in a row.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CommodityTooltip : MonoBehaviour
{
	#region Public Variables

	public Image icon;
	public TextMeshProUGUI commodityName;
	public TextMeshProUGUI commodityDescription;
	public TextMeshProUGUI moduleList;

	#endregion

	#region Private Variables

	private Commodity	_commodity;
	private Animator	_animator;
	private Button		_button;
	private bool		open;

	#endregion

	#region Public Properties

	public Commodity Commodity
	{
		get { return _commodity; }
		set
		{
			_commodity = value;
			// The text below is rebuilt from scratch on every assignment, including a repeat of
			// the same commodity.
			if (value != Commodity.NOTHING)
			{
				// Without a GameUIManager the icon keeps whatever sprite it had before.
				if (Manager<GameUIManager>.Exists)
				{
					icon.sprite = GameUIManager.GetCommoditySprite(value);
				}

				commodityName.text = CommodityUtil.CommodityName(value);
				// The description key is built from the enum name, for example
				// "COMMODITIES.X_DESC" for a value X.
				commodityDescription.text = LocalizationManager.GetLocalizedText(string.Format("COMMODITIES.{0}_DESC", value.ToString()), true);
				commodityDescription.text += "\n\nModule usage:";
				moduleList.text = string.Empty;
				// Without a GameManager the module list stays empty, and the "No known modules."
				// fallback is not applied either.
				if (Manager<GameManager>.Exists)
				{
					foreach (ShipModule module in Shipbuilder.AllModules)
					{
						if (module == null)
						{
							continue;
						}

						// A module is listed if it has no tech prerequisite, or if the player has
						// that tech and it is not the one named _DEV_CHEAT.
						if (module.techPrerequisite == null || Player.PlayerHasTech(module.techPrerequisite.name) && module.techPrerequisite.name != "_DEV_CHEAT")
						{
							foreach (CommodityQuantity requirement in module.buildCost)
							{
								if (requirement.commodity == value)
								{
									// Entries are separated by newlines, so only a list that
									// already has an entry gets a line break before the next one.
									if (moduleList.text != string.Empty)
									{
										moduleList.text += "\n";
									}

									moduleList.text += string.Format("{0} ({1})", module.moduleName, requirement.quantity);
								}
							}
						}
					}

					if (moduleList.text == string.Empty)
					{
						moduleList.text = "No known modules.";
					}
				}

				Show();
			}
			else
			{
				Hide();
			}
		}
	}

	private Animator Animator
	{
		get
		{
			if (_animator == null)
			{
				_animator = GetComponent<Animator>();
			}

			return _animator;
		}
	}

	private Button Button
	{
		get
		{
			if (_button == null)
			{
				_button = GetComponent<Button>();
			}

			return _button;
		}
	}
	#endregion

	#region Private Methods
	private void Show()
	{
		if (!open)
		{
			open = true;
			Animator.SetTrigger("SHOW");
		}
		// The button is selected on every Show, even when the tooltip is already open.
		Button.Select();
	}

	public void Hide()
	{
		if (open)
		{
			open = false;
			Animator.SetTrigger("HIDE");
		}
	}

	void CloseComplete()
	{
		
	}

	void OpenComplete()
	{
		
	}
	#endregion
}
