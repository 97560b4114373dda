/*
 * Sets whether the HUD is shown, then advances.
 */
using UnityEngine;

public class HUDVisible : MissionNode
{
	public bool visible;
	public bool transition = true;
	
	public override void UpdateNode()
	{
		base.UpdateNode();
		GameUIManager.ShowHUD = visible;
		// With transition off, the non-essential HUD alpha is set straight to 1 or 0 so it matches
		// the new visibility at once.
		if (!transition) {
			if (visible) {
				Manager<GameUIManager>.Instance.nonEssentialHUD.Alpha = 1;
			} else {
				Manager<GameUIManager>.Instance.nonEssentialHUD.Alpha = 0;
			}
		}
		MoveNext();
	}
}
