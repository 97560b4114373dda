/*
 * Activates or deactivates the named object's game object, skipping it if it is missing, then
 * advances.
 */
using UnityEngine;

public class PersistentActive : MissionNode
{
    public string persistentId;
    public bool active;

    public override void UpdateNode()
    {
        base.UpdateNode();
        PersistentObject persistent = GameWorld.GetPersistent(persistentId);
        if (persistent != null)
        {
            persistent.gameObject.SetActive(active);
        }
        MoveNext();
    }
}
