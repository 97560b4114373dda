using System;

/// <summary>
/// An encounter named by its asset name and its weight, as saved in InitialEncounterData.
/// </summary>
[Serializable]
public class EncounterEntry
{
    public string encounterName;
    public int frequency;
}
