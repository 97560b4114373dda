/*
 * Simple hover tooltip source that offers fixed text to the shared TooltipDisplay while the
 * pointer is over this object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SimpleTooltip : MonoBehaviour, ITooltipSource, IPointerEnterHandler, IPointerExitHandler
{
	#region Public Variables
	public string text;
	#endregion

	#region Public Properties

	public string Text
	{
		get { return text; }
	}
	#endregion

	#region ITooltipSource Interface

	#region IPointerEnterHandler Interface
	public void OnPointerEnter(PointerEventData eventData)
	{
		Manager<TooltipManager>.Instance.tooltipDisplay.Current = this;
	}
	#endregion

	#region IPointerExitHandler Interface
	public void OnPointerExit(PointerEventData eventData)
	{
		// The display is cleared only if this source is still the current one, so a tooltip that
		// another source has taken over stays up.
		if (Manager<TooltipManager>.Instance.tooltipDisplay.Current as SimpleTooltip == this)
		{
			Manager<TooltipManager>.Instance.tooltipDisplay.Current = null;
		}
	}
	#endregion
	#endregion
}
