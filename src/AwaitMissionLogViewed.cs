/// <summary>
/// This mission node waits until the particular mission log has been viewed by the player.
/// </summary>
public class AwaitMissionLogViewed : MissionNode
{
    public string logId;

    bool complete = false;

    /// <summary>
    /// Subscribes on entry, once, and starts incomplete; the handler is removed on advancing.
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();
        complete = false;
        GameEventManager.MissionLogViewEvent -= OnMissionLogViewed;
        GameEventManager.MissionLogViewEvent += OnMissionLogViewed;
    }

    public override void SlowUpdate()
    {
        base.SlowUpdate();
        if (complete)
        {
            GameEventManager.MissionLogViewEvent -= OnMissionLogViewed;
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
