/*
 * Places a Technology in the research tree and answers questions about it for the player. A node
 * is visible when its technology has no lore prerequisite or the player knows that lore. It is
 * available when it is also visible and either has no prerequisite tech id or the player has
 * researched that tech. The prerequisite is resolved by id through TechnologyManager.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;

[Serializable]
public class TechNode
{
    public Technology technology;
    [ReadOnly]
    public TechBranch branch;
    public List<TechBranch> branches;
    [ReadOnly]
    public string preRequisiteTechId;
    [ReadOnly]
    public float researchProgress;

    public bool PlayerResearched
    {
        get { return TechnologyManager.HasTech(TeamId.PLAYER, technology.name); }
    }

    public bool Visible
    {
        get
        {
            if (technology.lorePrereq == default(Lore))
            {
                return true;
            }

            return LoreManager.PlayerKnows(technology.lorePrereq);
        }
    }

    public bool Available
    {
        get
        {
            if (!Visible)
            {
                return false;
            }

            if (String.IsNullOrEmpty(preRequisiteTechId))
            {
                return true;
            }

            return TechnologyManager.HasTech(TeamId.PLAYER, preRequisiteTechId);
        }
    }

    public Technology PreRequisite
    {
        get
        {
            if (String.IsNullOrEmpty(preRequisiteTechId))
            {
                return null;
            }
            return TechnologyManager.GetTech(preRequisiteTechId);
        }
    }
}
