using System;

/// <summary>
/// This mission node can be used to wait a specific number of seconds
/// before proceeding with sub-nodes.
/// </summary>
public class AwaitDelay : MissionNode
{
    /// <summary>
    /// The number of seconds to wait before advancing.
    /// </summary>
    public float delay = 1f;

    public bool useUnscaled;

    [NonSerialized] private float timer = 0;

    public void ForceSkip()
    {
        // Used in debugging.
        timer = delay;
    }

    public override void OnEnter()
    {
        base.OnEnter();
        timer = 0;
    }

    /// <summary>
    /// Waits delay seconds of scaled game time, or real time if useUnscaled; a zero delay advances
    /// on the first update.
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
