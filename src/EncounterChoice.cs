using System;

/// <summary>
/// An encounter and its weight in a random choice (WeightedSelector). An entry without an
/// encounter sets the weight of choosing nothing.
/// </summary>
[Serializable]
public class EncounterChoice
{
    public Encounter encounter;
    public int frequency;
}
