/*
 * Hover tooltip source that shows the StatusBar on the same GameObject as "current / max", using
 * the StatusBar that Awake finds.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class StatusBarTip : MonoBehaviour, ITooltipSource, IPointerEnterHandler, IPointerExitHandler
{
	#region Private Variables
	private StatusBar _status;
	private int value;
	private int maxValue;
	#endregion
	#region Public Properties
	public string Text
	{
		// The value is rounded and the max is truncated, so 29.6 and 120.9 read "30 / 120"; the
		// mspace tag gives each digit a fixed width.
		get { return string.Format("<mspace=2.25em>{0} / {1}</mspace>", (int)Mathf.Round(_status.value), (int)_status.maxValue); }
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
		// The display is cleared only if this source is still current, so a newer source keeps its
		// tooltip.
		if (Manager<TooltipManager>.Instance.tooltipDisplay.Current as StatusBarTip == this)
		{
			Manager<TooltipManager>.Instance.tooltipDisplay.Current = null;
		}
	}
	#endregion
	#endregion

	#region Unity Events

	private void Awake()
	{
		_status = GetComponent<StatusBar>();
	}
	#endregion
}
