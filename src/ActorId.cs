/// <summary>
/// Characters the player can hold a conversation with. Lua names them in upper case
/// (ConversationManager falls back to the conversation "&lt;ActorId&gt;_DEFAULT"). Values are
/// stored in saves (AlienInteractableData, ConversationData), so each member keeps its number.
/// </summary>
public enum ActorId
{
    /// <summary>
    /// No actor; 0, so an unset field means nobody to talk to.
    /// </summary>
    NONE = 0,
    /// <summary>
    /// The station commander.
    /// </summary>
    STATION = 1,
    RESEARCH = 2,
    SHIPYARD = 3,
    /// <summary>
    /// The captain of a Ulooquo trading ship, the default actor of that team.
    /// </summary>
    ULOOQUO = 1600,
}
