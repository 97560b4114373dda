using System;

/// <summary>
/// A stat a ship module adds (StatModule.statValues). With damageEfficacy the value scales with the
/// module's health.
/// </summary>
[Serializable]
public class ModuleStat : BaseStat
{
    public bool damageEfficacy;
}
