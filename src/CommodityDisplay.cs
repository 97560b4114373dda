/*
 * Shows a commodity's name, its sprite and the player ship's amount of it, counting the shown
 * number toward the real value a step per frame.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CommodityDisplay : MonoBehaviour
{
    public Commodity commodity;
    public Image icon;
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI valueText;

    /// <summary>
    /// -1 forces a first text update even when the amount is 0.
    /// </summary>
    private int displayed = -1;

    private void Start()
    {
        nameText.text = CommodityUtil.CommodityName(commodity);
        icon.sprite = GameUIManager.GetCommoditySprite(commodity);
    }

    private void Update()
    {
        if (Player.PlayerShip == null)
        {
            return;
        }

        int value = Player.PlayerShip.Commodities.GetCurrent(commodity);

        if (value != displayed)
        {
            int delta = Mathf.Abs(value - displayed);
            int sign = 1;
            if (value < displayed)
            {
                sign = -1;
            }
            
            // Step sizes shrink as the gap closes. Above 625 both the 625 and the 125 steps apply
            // in one frame: from -1 toward 1000, the first frame shows 749.
            if (delta > 625)
            {
                displayed += sign * 625;
            }

            if (delta > 125)
            {
                displayed += sign * 125;
            }
            else if (delta > 25)
            {
                displayed += sign * 25;
            }
            else if (delta > 5)
            {
                displayed += sign * 5;
            }
            else
            {
                displayed += sign;
            }
            
            valueText.text = displayed.ToString();
        }
    }
}
