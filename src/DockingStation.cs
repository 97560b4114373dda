/*
 * Lets the player open the station screen when within DOCK_RANGE and not in combat, and shows a
 * prompt that follows the combat state.
 */
using UnityEngine;

public class DockingStation : Interactable
{
	public const float DOCK_RANGE = 35;
	public string stationName;

	private void Update()
	{
		// The prompt is refreshed every frame while focused, so it switches as soon as combat
		// starts or ends.
		if(HasFocus)
		{
			UpdatePrompt();
		}
	}

	public override float InteractPriority
	{
		get 
		{
			// Determine priority based on proximity
			float dist = Vector3.Distance(transform.position, Player.PlayerPosition);
			// Outside DOCK_RANGE the priority drops to 0.
			if(dist > DOCK_RANGE)
			{
				return 0;
			}
			else
			{
				return 2;
			}
		}
	}

	public override void Interact()
	{
		if(Player.InCombat) return;

		Manager<GameUIManager>.Instance.stationScreen.OpenStation();
		Manager<GameUIManager>.Instance.stationScreen.StationPosition = transform.position;
	}




	public override void SetAsFocus()
	{
		base.SetAsFocus();
		UpdatePrompt();
	}

	private void UpdatePrompt()
	{
		if(Player.InCombat)
		{
			SetInteraction("EMPTY_REPLACE", "DOCKING_HOSTILES_NEAR", stationName, string.Empty);
		}
		else
		{
			SetInteraction("EMPTY_REPLACE", "DOCKING_HELP", stationName, string.Empty);
		}
	}
}
