/// <summary>
/// This mission node waits until the particular mission log has been viewed by the player.
/// </summary>
public class AwaitMissionLogViewed : MissionNode
{
    public string logId;

    bool complete = false;

    /// <summary>
    /// Subscribes on every entry with no matching unsubscribe in this node.
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();
        GameEventManager.MissionLogViewEvent += OnMissionLogViewed;
    }

    public override void SlowUpdate()
    {
        base.SlowUpdate();
        if (complete)
        {
            MoveNext();
        }
    }

    public void OnMissionLogViewed(string id)
    {
        // An empty logId accepts any viewed log.
        if (string.IsNullOrEmpty(logId) || logId == id)
        {
            complete = true;
        }
    }
}
