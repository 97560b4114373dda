using UnityEngine;

/// <summary>
/// Swaps an object for a new prefab spawn with the same id, sector and position.
/// </summary>
public class ReplacePersistent : MissionNode 
{
    public string persistentId;
    public PersistentObject replacement;

    public override void UpdateNode()
    {
        base.UpdateNode();
        PersistentObject original = GameWorld.GetPersistent(persistentId);
        if (original != null)
        {
            // Deactivated first so it vanishes this frame; its game object goes at the frame's end.
            original.gameObject.SetActive(false);
            Destroy(original.gameObject);

            PersistentObject replaced = GameWorld.SpawnPersistent(replacement.name, original.Sector, original.persistentId);
            replaced.transform.position = original.transform.position;
            MoveNext();
        }
    }
}
