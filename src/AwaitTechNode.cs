/*
 * Waits, checking every frame, until the player owns the technology named by tech, then advances.
 */
using UnityEngine;

public class AwaitTechNode : MissionNode
{
    public Technology tech;

    public override void UpdateNode()
    {
        base.UpdateNode();

        if (Player.PlayerHasTech(tech.name))
        {
            MoveNext();
        }
    }
}
