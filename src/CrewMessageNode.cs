/*
 * Shows a localized crew message, then advances. It shows the message once the screen has been
 * free of other crew messages for minDelay seconds, or at once when force is set. The delay counts
 * scaled or unscaled time, depending on useUnscaled.
 */
using UnityEngine;

public class CrewMessageNode : MissionNode
{
    public bool force;
    public float minDelay;
    public bool useUnscaled;
    public CrewMessage message;
	[TextArea(3,6)] public string controllerExtra;

    /// <summary>
    /// Restarts at zero whenever another crew message is visible, even when force is set.
    /// </summary>
    private float delayTimer = 0;

    public override void UpdateNode()
    {
        base.UpdateNode();
        bool show = true;

        if (GameUIManager.IsCrewMessageVisible)
        {
            if (!force)
            {
                show = false;
            }
            delayTimer = 0f;
        }
        else
        {
            if (useUnscaled)
            {
                delayTimer += Time.unscaledDeltaTime;
            }
            else
            {
                delayTimer += Time.deltaTime;
            }
            if (delayTimer < minDelay)
            {
                show = false;
            }
        }

        if (show)
        {
            message.duration = 0;
			// Extra controller help is shown only for gamepad input and only when the text is
			// non-empty.
			if (InputController.InputType == InputController.InputDevice.Gamepad && !string.IsNullOrEmpty(controllerExtra)) {
				Manager<MetaUIManager>.Instance.controllerHelp.SetHelp( controllerExtra );
			}
            CrewMessage localized = Manager<LocalizationManager>.Instance.missionLocalization.LocalizedMessage(message);
            GameUIManager.CrewMessage = localized;
            // Recorded so that ClearMissionCrewMessage later hides this message only if it is
            // still the one on screen.
            Mission.LastCrewMessage = localized;
            MoveNext();
        }
    }
}
