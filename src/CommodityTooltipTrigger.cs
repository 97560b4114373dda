/*
 * Shows a commodity's sprite and name on a UI element and, when selected, hands that commodity to
 * the shared commodity tooltip.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;
using UnityEngine.UI;

public class CommodityTooltipTrigger : MonoBehaviour
{
	#region Public Variables
	public Commodity startingCommodity;
	public Image image;
	public TextMeshProUGUI label;

	#endregion

	#region Private Variables
	private Commodity _commodity;

	#endregion
	#region Public Properties

	public Commodity Commodity
	{
		get { return _commodity; }
		set
		{
			_commodity = value;
			if (image != null && Manager<GameUIManager>.Exists)
			{
				image.sprite = GameUIManager.GetCommoditySprite(value);
			}

			if (label != null)
			{
				label.text = CommodityUtil.CommodityName(value);
			}
		}
	}
	#endregion

	#region Public Methods

	public void Selected()
	{
		// The shared tooltip is filled first and then moved to this trigger's position.
		Manager<TooltipManager>.Instance.commodityTooltip.Commodity = Commodity;
		Manager<TooltipManager>.Instance.commodityTooltip.transform.position = transform.position;
	}
	#endregion
}
