using UnityEngine;

/// <summary>
/// Halts the mission graph until the next update after the player sets cruise drive.
/// This is typically used to keep the Inspection conversation alive long enough which
/// informs the player of the feature. It only detects players manually activating
/// cruise, not other missions doing it.
/// </summary>
public class AwaitCruiseOn : MissionNode
{
    /// <summary>
    /// Checks each update; advances as soon as cruise reads on. Logs the cruise state every frame
    /// while waiting.
    /// </summary>
    public override void UpdateNode()
    {
        base.UpdateNode();
        Debug.Log(InputController.CruiseOn);
        if (InputController.CruiseOn)
        {
            MoveNext();
        }
    }
}
