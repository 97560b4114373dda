/*
 * Mission step that sets one team's static disposition toward another, optionally zeroing the
 * dynamic disposition as well, and advances on its first update.
 */
using UnityEngine;

public class SetDisposition : MissionNode
{
    public TeamId teamId;
    public TeamId other;
    public float disposition;
    public bool clearDynamic;

    public override void UpdateNode()
    {
        base.UpdateNode();

        Team team = TeamManager.GetTeam(this.teamId);
        team.SetStaticDisposition(other, disposition);

        if (clearDynamic)
        {
            team.SetDynamicDisposition(other, 0);
        }

        MoveNext();
    }
}
