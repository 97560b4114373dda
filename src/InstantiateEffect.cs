/*
 * Spawns effectPrefab under the game manager's transients, at a persistent object's position plus
 * offset, then advances.
 */
using UnityEngine;

public class InstantiateEffect : MissionNode
{
    public GameObject effectPrefab;
    public string targetIdPosition;
    public Vector3 offset;

    public override void UpdateNode()
    {
        base.UpdateNode();

        // If no object has that id, the position starts from the world origin. For example, an
        // offset of (0,5,0) then places the effect at (0,5,0).
        Vector3 position = Vector3.zero;
        PersistentObject positionSource = GameWorld.GetPersistent(targetIdPosition);
        if (positionSource != null)
        {
            position = positionSource.Position;
        }
        position += offset;

        GameObject newEffect = GameObject.Instantiate(effectPrefab, Manager<GameManager>.Instance.transients);
        newEffect.transform.position = position;

        MoveNext();
    }
}
