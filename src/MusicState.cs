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
    /// No music at all (WWiseMusicBridge's silence event), e.g. for a mission's quiet moment.
    /// </summary>
    SILENCE = 1,
    /// <summary>
    /// The menus' music (title screen, in-game menu).
    /// </summary>
    MENU = 2,
    /// <summary>
    /// Ambience while something in the sector is unexplored or not friendly (WorldMusicSource).
    /// </summary>
    UNEXPLORED = 10,
    /// <summary>
    /// Ambience in a sector with nothing left to explore (WorldMusicSource).
    /// </summary>
    EXPLORED = 11,
    /// <summary>
    /// Docked at the station (StationMusicSource).
    /// </summary>
    STATION = 20,
    /// <summary>
    /// An enemy near the player (WorldMusicSource's threat state).
    /// </summary>
    BATTLE = 30,
}
