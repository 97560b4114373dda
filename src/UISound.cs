/// <summary>
/// Names user-interface sound cues with consecutive values from 0 to 21; MISSING holds 0, so any
/// unassigned or default UISound field reads as MISSING.
/// </summary>
public enum UISound
{
    MISSING = 0,
    OPEN_STATION = 1,
    CLOSE_STATION = 2,
    BUTTON_HOVER = 3,
    PANEL_OPEN = 4,
    MISSILE_LOCK = 5,
    DISCOVERY = 6,
    OPEN_SURVEY = 7,
    CLOSE_SURVEY = 8,
    ANOMALY_DETECTED = 9,
    ERROR = 10,
    MODULE_BUILD = 11,
    MODULE_RECYCLE = 12,
    COIN = 13,
    BUTTON_CLICK = 14,
    CRUISE_ON = 15,
    CRUISE_OFF = 16,
    CREW_MESSAGE = 17,
    ATTENTION = 18,
    MISFIRE = 19,
    SECONDARY_CYCLE = 20,
    DETECTION = 21,
}
