using System;

/// <summary>
/// A named integer, for saving string-keyed counters (lore values, mission values, hint ages) and
/// for tech mods. NamedValue is the float counterpart.
/// </summary>
[Serializable]
public class NamedInt
{
    public string name;
    public int integer;

    public NamedInt()
    {
    }

    public NamedInt(string name, int integer)
    {
        this.name = name;
        this.integer = integer;
    }
}
