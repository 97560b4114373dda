using UnityEngine;

/// <summary>
/// Mission node that unlocks an achievement and then moves on.
/// </summary>
public class AchievementUnlocked : MissionNode
{
    public AchievementId achievementId;

    /// <summary>
    /// Unlocks and advances on the first update, so it fires once per visit to this node.
    /// </summary>
    public override void UpdateNode()
    {
        base.UpdateNode();
        Debug.Log("Achievement: " + achievementId);
        AchievementManager.AchievementUnlocked(achievementId);
        MoveNext();
    }
}
