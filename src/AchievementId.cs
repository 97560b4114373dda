/// <summary>
/// Platform achievements. Ids come from mission nodes (AchievementUnlocked) and from Lua by name
/// (parsed with Enum.Parse), so the member names are the ids the content uses. No achievement is
/// named in code; content adds its members here with explicit numbers.
/// </summary>
public enum AchievementId
{
    /// <summary>
    /// Docked at the station for the first time (mission ARRIVAL).
    /// </summary>
    FIRST_DOCKING = 1,
    /// <summary>
    /// Finished the game.
    /// </summary>
    GAME_COMPLETE = 2,
}
