using System;
using UnityEngine;

/// <summary>
/// This node waits for the player to get far from other landmasses before moving on.
/// </summary>
public class AwaitDeepSpace : MissionNode
{
    /// <summary>
    /// Minimum distance in AU to await.
    /// </summary>
    public float minDistance;

    public string universe = "xeno";

    [NonSerialized] private float timer = 0;

    /// <summary>
    /// Resets the warm-up timer so each visit waits again.
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();
        timer = 0;
    }

    /// <summary>
    /// Advances once the player, in the configured universe, is at least minDistance from every
    /// visible map icon except the player's own.
    /// </summary>
    public override void SlowUpdate()
    {
        base.SlowUpdate();
        if (GameManager.Context != GameManager.GameContext.IN_GAME)
        {
            return;
        }

        if (GameManager.Transition != null)
        {
            return; // Ignore while transitioning to another scene
        }

        // An empty universe matches any universe.
        if (!string.IsNullOrEmpty(universe))
        {
            if (GameWorld.PlayerCoordinates.universe != universe)
            {
                return;
            }
        }
        // Counts time only in game, outside transitions and in the right universe.
        timer += MissionManager.SLOW_UPDATE;

        // Give 1 second purgatory for the game to start but the map hasn't been generated.
        if (timer < 1f)
        {
            return;
        }

        SuperCoordinates pc = GameWorld.PlayerCoordinates;
        foreach (MapIcon icon in MapManager.AllIcons)
        {
            if (icon != null && icon.IsVisible)
            {
                if (icon is PlayerShipIcon)
                {
                    continue; // Ignore the player
                }
                SuperCoordinates ic = SuperCoordinates.FromMapCoord(icon.transform.position, pc.universe);
                float distance = SuperCoordinates.Distance(pc, ic);
                if (distance < minDistance)
                {
                    return; // Too close to something still unvisited while we head out
                }
            }
        }
        MoveNext();
    }
}
