using System;

/// <summary>
/// This mission node can be used to wait a random number of seconds within a given range
/// before proceeding with sub-nodes.
/// </summary>
public class AwaitRandomDelay : MissionNode
{
    /// <summary>
    /// The number of seconds to wait before advancing.
    /// </summary>
    public float minDelay = 1f;

    /// <summary>
    /// The maximum number of seconds to wait before advancing.
    /// </summary>
    public float maxDelay = 60f;

    public bool useUnscaled;

    [NonSerialized] private float timer = 0;
    [NonSerialized] private float delay = 0;

    public void ForceSkip()
    {
        // Used in debugging.
        timer = delay;
    }

    /// <summary>
    /// Picks a new delay between minDelay and maxDelay on each entry, so repeat visits wait
    /// different times.
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();
        timer = 0;
        delay = UnityEngine.Random.Range(minDelay, maxDelay);
    }

    /// <summary>
    /// Waits the chosen delay in scaled or real time; equal min and max give a fixed wait.
    /// </summary>
    public override void UpdateNode()
    {
        base.UpdateNode();

        if (useUnscaled)
        {
            timer += UnityEngine.Time.unscaledDeltaTime;
        }
        else
        {
            timer += UnityEngine.Time.deltaTime;
        }

        if (timer >= delay)
        {
            MoveNext();
        }
    }
}
