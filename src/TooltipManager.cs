/*
 * Holds the shared tooltip display and commodity tooltip that other UI code reaches.
 */
using UnityEngine;

public class TooltipManager : Manager<TooltipManager>
{
	#region Public Variables
	public TooltipDisplay tooltipDisplay;
	public CommodityTooltip commodityTooltip;
	#endregion
}
