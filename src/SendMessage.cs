/*
 * Calls Unity's SendMessage with the given method name on the named persistent object, or logs a
 * warning if it is missing. It advances in both cases.
 */
using UnityEngine;

public class SendMessage : MissionNode
{
    public string persistentId;
    public string message;

    public override void UpdateNode()
    {
        base.UpdateNode();
        PersistentObject persistent = GameWorld.GetPersistent(persistentId);
        if (persistent != null)
        {
            persistent.SendMessage(message);
        }
        else
        {
            Debug.LogWarning("Could not find persistent: " + persistentId);
        }
        MoveNext();
    }
}
