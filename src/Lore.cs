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
    /// <summary>
    /// The start mission's orders: dock at the station.
    /// </summary>
    FIRST_ORDERS = 100,
    /// <summary>
    /// Never told: hides the developers' cheat technology from research.
    /// </summary>
    DEVELOPER = 101,
    /// <summary>
    /// The survey team read the star chart in Vesta's ruins.
    /// </summary>
    ANCIENT_RUINS = 300,
    /// <summary>
    /// Where the derelict beacon in the home sector was made.
    /// </summary>
    SILENT_BEACON = 301,
    /// <summary>
    /// The player has met the Ulooquo (AlienInteractable reads &lt;team&gt;_MET).
    /// </summary>
    ULOOQUO_MET = 1600,
    /// <summary>
    /// Bought from the Ulooquo: where their homeworld lies.
    /// </summary>
    ULOOQUO_HOMEWORLD = 1601,
    /// <summary>
    /// Bought from the Ulooquo once their homeworld is known: how they cross the nexus gates.
    /// </summary>
    ULOOQUO_GATES = 1602,
}
