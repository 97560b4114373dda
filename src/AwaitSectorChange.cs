/// <summary>
/// This node waits for the player to move to a new sector in the game, allowing scripting
/// of new messages.
/// </summary>
public class AwaitSectorChange : MissionNode
{
    private string sectorId;

    /// <summary>
    /// Records the sector on entry; a null player sector here will throw.
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();
        sectorId = GameWorld.PlayerSector.SectorId;
    }

    public override void SlowUpdate()
    {
        base.SlowUpdate();

        // Any sector different from the one at entry advances, including returning from null.
        if (GameWorld.PlayerSector != null && GameWorld.PlayerSector.SectorId != sectorId)
        {
            MoveNext();
        }
    }
}
