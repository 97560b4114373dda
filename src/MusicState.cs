/// <summary>
/// Music moods that SoundManager maps to music events. Sector overrides are saved
/// (SectorData), so each member keeps its number.
/// </summary>
public enum MusicState
{
    /// <summary>
    /// No music chosen. Unset, DEFAULT and NONE are three spellings of this one value, 0: a fresh
    /// sector's override (Unset) is what WorldMusicSource replaces by the sector defaults (DEFAULT),
    /// and SoundManager starts its search from it (NONE).
    /// </summary>
    Unset = 0,
    DEFAULT = 0,
    NONE = 0,
    /// <summary>
    /// Docked at the station (StationMusicSource).
    /// </summary>
    STATION = 20,
}
