/*
 * Mission step that, when a player ship exists and the list is non-empty, instantiates one
 * randomly chosen prefab under the game's transients and places it ahead of the player. It
 * advances whether or not anything spawned.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Creates a gameobject in the player's path, picks randomly from a list of possibile gameobjects
/// </summary>
public class SpawnInPlayerPath : MissionNode
{
    public List<GameObject> possibleObjects;
    public float distance = 400;
    public float spread = 200;
    public float offsetAngle;

    public override void UpdateNode()
    {
        base.UpdateNode();
        if (this.possibleObjects.Count > 0 && Player.PlayerShip != null)
        {
            // The integer Random.Range excludes its maximum, so any index from 0 to Count - 1 can
            // be picked.
            GameObject prefab = this.possibleObjects[Random.Range(0, this.possibleObjects.Count)];
            if (prefab != null)
            {
                GameObject spawned = GameObject.Instantiate(prefab, Manager<GameManager>.Instance.transients);
                Vector3 pos = Player.PlayerPosition + Player.PlayerShip.transform.forward * this.distance;

                // A non-zero offsetAngle rotates the forward direction about the vertical axis, so
                // 90 places the spawn to the side instead of ahead.
                if (Mathf.Abs(this.offsetAngle) > 0.01f)
                {
                    Vector3 dir = Quaternion.Euler(0, this.offsetAngle, 0) * Player.PlayerShip.transform.forward;
                    pos = Player.PlayerPosition + dir * this.distance;
                }

                pos += Random.insideUnitSphere * this.spread;
                // Flattening y after the random jitter keeps the spawn on the y = 0 plane.
                pos.y = 0;

                spawned.transform.position = pos;
            }
        }

        MoveNext();
    }
}
