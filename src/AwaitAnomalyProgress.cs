using System;
using UnityEngine;

/// <summary>
/// This mission node waits until the anomaly is greater than a certain percentage.
/// </summary>
public class AwaitAnomalyProgress : MissionNode
{
    [Range(0f, 1f)] public float progress;

    /// <summary>
    /// Advances only when progress is strictly above the threshold; a value of 1 can never be
    /// exceeded if progress tops out at 1.
    /// </summary>
    public override void SlowUpdate()
    {
        if (GameManager.AnomalyProgress > progress)
        {
            MoveNext();
        }
        base.SlowUpdate();
    }
}
