using UnityEngine;

/// <summary>
/// This mission event pauses until the morale is above a certain level.
/// </summary>
public class AwaitMinMorale : MissionNode
{
    /// <summary>
    /// Seconds morale must stay high before advancing; accrues in half-second slow ticks.
    /// </summary>
    public float minDuration = 1f;

    /// <summary>
    /// The player's morale level must be above this to proceed.
    /// </summary>
    public float morale;

    private float timer;

    public override void SlowUpdate()
    {
        base.SlowUpdate();

        // Drops in morale do not reset the timer, so high spells add up. Strictly above is
        // required.
        if (Player.Morale > morale)
        {
            if (timer >= minDuration)
            {
                MoveNext(); // Player morale is high enough
            }
            else
            {
                timer += MissionManager.SLOW_UPDATE;
            }
        }
    }
}
