/*
 * Mission step that switches the mission music to musicState and advances on its first update.
 */
using UnityEngine;

public class SetMissionMusic : MissionNode
{
    public MusicState musicState;

    public override void UpdateNode()
    {
        base.UpdateNode();

        MissionManager.SetMissionMusic(musicState);
        MoveNext();
    }
}
