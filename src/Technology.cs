/*
 * Technology asset with a name, description, research cost, optional lore prerequisite and stat
 * modifiers. ConstantStatModifier pairs a stat with an integer bonus that Team.UpdateTechnologies
 * adds to its totals; its copy constructor copies both fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Technology", menuName = "Technology")]
public class Technology: ScriptableObject
{
    public string techName;
    [TextArea(3, 5)]
    public string description;
    public int researchPoints;
    public Lore lorePrereq;
    public List<ConstantStatModifier> statModifiers;
}

[Serializable]
public class ConstantStatModifier
{
    public Stat stat;
    public int modifier;

    public ConstantStatModifier()
    {
    }

    public ConstantStatModifier(ConstantStatModifier original)
    {
        stat = original.stat;
        modifier = original.modifier;
    }

}
