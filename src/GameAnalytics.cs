using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// Game analytics. The analytics service can't be reached from this program, so every event is
/// logged and appended as one tab-separated line (time, event, sub event, value) to
/// "analytics.log" under Application.persistentDataPath, where it can be read back. The user id
/// sent with translation requests is made once and kept in PlayerPrefs.
/// </summary>
public class GameAnalytics : Manager<GameAnalytics>
{
	private const string UserIdKey = "analytics_uid";
	private const string LogFile = "analytics.log";

	/// <summary>
	/// Same id on every run of this install.
	/// </summary>
	[NonSerialized]
	public string userId;

	private void Awake()
	{
		if (PlayerPrefs.HasKey(UserIdKey))
		{
			userId = PlayerPrefs.GetString(UserIdKey);
		}
		else
		{
			userId = Guid.NewGuid().ToString("N");
			PlayerPrefs.SetString(UserIdKey, userId);
		}
	}

	public static void LogEvent(string eventId, string subEventId, string value)
	{
		Record(eventId, subEventId, value);
	}

	public static void LogKeyValue(string key, float value)
	{
		Record("KEY_VALUE", key, value.ToString(CultureInfo.InvariantCulture));
	}

	public static void AnomalySurveyed(PlanetAnomaly anomaly)
	{
		Record("ANOMALY_SURVEYED", anomaly.Id, string.Empty);
	}

	public static void CompleteMission(MissionGraph mission)
	{
		Record("MISSION_COMPLETE", mission.name, string.Empty);
	}

	public static void LogDiscovery(Discovery discovery)
	{
		Record("DISCOVERY", discovery.name, string.Empty);
	}

	/// <summary>
	/// One RESOURCE event per commodity with the player's current quantity (0 without a ship).
	/// </summary>
	public static void LogResources()
	{
		foreach (Commodity commodity in Enum.GetValues(typeof(Commodity)))
		{
			Record("RESOURCE", commodity.ToString(), Player.GetResourceQty(commodity).ToString(CultureInfo.InvariantCulture));
		}
	}

	private static void Record(string eventId, string subEventId, string value)
	{
		string line = DateTime.Now.ToString("s", CultureInfo.InvariantCulture) + "\t" + eventId + "\t" + subEventId + "\t" + value;
		Debug.Log("Analytics: " + line);
		File.AppendAllText(Path.Combine(Application.persistentDataPath, LogFile), line + "\n");
	}
}
