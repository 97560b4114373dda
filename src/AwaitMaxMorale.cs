using UnityEngine;

/// <summary>
/// This mission event pauses until the morale is below a certain level.
/// </summary>
public class AwaitMaxMorale : MissionNode
{
    /// <summary>
    /// Seconds morale must stay low before advancing; time only accrues in whole slow ticks.
    /// </summary>
    public float minDuration = 1f;

    /// <summary>
    /// The player's morale level must be below this to proceed.
    /// </summary>
    public float morale;

    private float timer;

    public override void SlowUpdate()
    {
        base.SlowUpdate();

        // Morale rising again does not reset the timer, so low spells add up across interruptions.
        // Strictly below is required.
        if (Player.Morale < morale)
        {
            if (timer >= minDuration)
            {
                MoveNext(); // Player morale is low enough
            }
            else
            {
                timer += MissionManager.SLOW_UPDATE;
            }
        }
    }
}
