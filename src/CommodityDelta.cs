/*
 * Shows a signed commodity change as an icon and coloured text. Gains get a "+" prefix and the
 * positive colour, losses keep the number's own minus sign and use the negative colour, and a zero
 * quantity leaves the text empty.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CommodityDelta : MonoBehaviour
{
	public Image icon;
	public TextMeshProUGUI text;
	public Color positive;
	public Color negative;

	public CommodityQuantity Quantity {
		set {
			icon.sprite = GameUIManager.GetCommoditySprite(value.commodity);
			string txt = string.Empty;
			if (value.quantity > 0) {
				txt += "+" + value.quantity + " " + value.CommodityName;
				text.color = positive;
			}
			if (value.quantity < 0) {
				txt += value.quantity + " " + value.CommodityName;
				text.color = negative;
			}

			text.text = txt;
		}
	}
}
