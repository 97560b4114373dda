using System;
using System.Collections.Generic;

/// <summary>
/// Saved state of an encounter placed when a sector is generated: the encounters it may spawn, by
/// name and weight.
/// </summary>
[Serializable]
public class InitialEncounterData : PersistentData
{
    public List<EncounterEntry> encounters = new List<EncounterEntry>();
}
