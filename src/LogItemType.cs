/// <summary>
/// Kinds of log entries; the mission log filters and picks icons by it, and the station log shows
/// only STATION_NOTICE. Log items are saved, so each member keeps its number.
/// </summary>
public enum LogItemType
{
    /// <summary>
    /// 0, the default of a new entry.
    /// </summary>
    GENERAL = 0,
    MISSION = 1,
    COMM = 2,
    ANOMALY = 3,
    CREW_MISSION = 4,
    CREW_MESSAGE = 5,
    PLAYER_NOTE = 6,
    STATION_NOTICE = 7,
}
