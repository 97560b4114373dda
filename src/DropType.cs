/// <summary>
/// Drop tables that DropManager picks from (the key of DropManager.dropTables), set on ships and
/// droppers. No table is named in code; content adds its members here with explicit numbers.
/// </summary>
public enum DropType
{
    /// <summary>
    /// Wreckage of a destroyed ship.
    /// </summary>
    SALVAGE = 1,
}
