using System.Collections.Generic;

/// <summary>
/// Something that adds to a ship's stats (stat modules, power-ups, the dev cheats); EntityStats
/// sums the modifiers of every stat it modifies.
/// </summary>
public interface IStatModifier
{
    int GetModifier(Stat stat);
    List<Stat> GetModifies();
}
