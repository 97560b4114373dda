using UnityEngine;

/// <summary>
/// Wait until the player discovers a particular object.
/// </summary>
public class AwaitDiscovered : MissionNode
{
    public string persistentId;

    /// <summary>
    /// Checked on the slow tick, so it can lag discovery by up to half a second.
    /// </summary>
    public override void SlowUpdate()
    {
        base.SlowUpdate();
        if (GameWorld.IsDiscovered(persistentId))
        {
            MoveNext();
        }
    }
}
