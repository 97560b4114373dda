using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Platform achievements. The platform's achievement service can't be reached from this program,
/// so unlocked achievements are logged and kept in PlayerPrefs under "achievements" (ids separated
/// by commas), where they can be read back.
/// </summary>
public static class AchievementManager
{
	private const string PrefsKey = "achievements";

	/// <summary>
	/// Unlocking an achievement that is already unlocked changes nothing.
	/// </summary>
	public static void AchievementUnlocked(AchievementId id)
	{
		List<string> unlocked = new List<string>();
		if (PlayerPrefs.HasKey(PrefsKey) && PlayerPrefs.GetString(PrefsKey).Length > 0)
		{
			unlocked.AddRange(PlayerPrefs.GetString(PrefsKey).Split(','));
		}

		if (unlocked.Contains(id.ToString()))
		{
			return;
		}

		unlocked.Add(id.ToString());
		PlayerPrefs.SetString(PrefsKey, string.Join(",", unlocked));
		Debug.Log("Achievement unlocked: " + id);
	}

	/// <summary>
	/// Locks every achievement again.
	/// </summary>
	public static void ResetStatsAndAchievements()
	{
		PlayerPrefs.SetString(PrefsKey, string.Empty);
		Debug.Log("Achievements reset");
	}
}
