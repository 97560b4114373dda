using System;
using Newtonsoft.Json;

/// <summary>
/// One entry of the player's log (LogManager), keyed by id and saved with the game.
/// </summary>
[Serializable]
public class LogItem
{
    public string id;
    public LogItemType logType;
    public string title;
    public string text;
    /// <summary>
    /// Game time (seconds) when the entry was made.
    /// </summary>
    public int gametime;
    public string imagePath;
    /// <summary>
    /// Where the entry refers to; null when it refers to no place.
    /// </summary>
    public SuperCoordinates coordinates;
    /// <summary>
    /// Marks the entry as needing attention.
    /// </summary>
    public bool attract;

    /// <summary>
    /// Player notes with a position get a marker on the map; MapManager adds only these, both
    /// when loading and when a note is made.
    /// </summary>
    [JsonIgnore]
    public bool ShowInMap
    {
        get { return logType == LogItemType.PLAYER_NOTE && coordinates != null; }
    }

    /// <summary>
    /// Station notices have their own list (StationLog); everything else is in the mission log.
    /// </summary>
    [JsonIgnore]
    public bool ShowInMissionLog
    {
        get { return logType != LogItemType.STATION_NOTICE; }
    }
}
