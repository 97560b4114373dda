using System;
using System.Collections.Generic;

/// <summary>
/// Saved state of one interaction (a conversation or survey keyed by id): its flags, named values
/// and visit count. InteractionManager creates the lists when first needed.
/// </summary>
[Serializable]
public class InteractionData
{
    public string id;
    public List<string> flags;
    public List<NamedValue> namedValues;
    public int visits;
    /// <summary>
    /// Game time (seconds) at the end of the last visit.
    /// </summary>
    public int lastVisit;
}
