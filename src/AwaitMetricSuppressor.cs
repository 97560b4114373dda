/*
 * SlowUpdate adds SLOW_UPDATE to a timer while the player ship has a VelocityController and resets
 * the timer when it has none. UpdateNode advances once the timer exceeds minTime.
 */
using UnityEngine;

/// <summary>
/// This mission node waits, but only while the metric suppression module
/// is equipped.
/// </summary>
public class AwaitMetricSuppressor : MissionNode
{
    public float minTime;

    private float timer;

    public override void OnEnter()
    {
        base.OnEnter();
        timer = 0;
    }

    public override void UpdateNode()
    {
        base.UpdateNode();
        // With minTime 1 and a 0.5 tick, three ticks are needed, because a timer of exactly 1.0 is
        // not greater than 1.
        if (timer > minTime)
        {
            MoveNext();
        }
    }

    public override void SlowUpdate()
    {
        base.SlowUpdate();

        if (Player.PlayerShip != null)
        {
            var metrics = Player.PlayerShip.GetComponent<VelocityController>();
            if (metrics != null)
            {
                timer += MissionManager.SLOW_UPDATE;
            }
            else
            {
                timer = 0;
            }
        }
    }
}
