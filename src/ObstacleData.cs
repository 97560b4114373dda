using System;

/// <summary>
/// Saved state of an obstacle field (e.g. cargo debris): how many obstacles it holds.
/// </summary>
[Serializable]
public class ObstacleData : PersistentData
{
    public int obstacleCount;
}
