/// <summary>
/// Pieces of knowledge the player can learn (LoreManager). Content names them as strings, parsed
/// ignoring case; known lore is saved, so each member keeps its number.
/// </summary>
public enum Lore
{
    /// <summary>
    /// No lore. NULL, NONE and None are three spellings of this one value, 0: unknown ids map to
    /// it, "no lore" fields compare with it, and it is the default of an unset field.
    /// </summary>
    NULL = 0,
    NONE = 0,
    None = 0,

    GATEWAY_ACTIVE = 1,
    MORNINGSTAR_KEYS = 2,
    TUTORIAL_SHIP_INFO = 3,
}
