using UnityEngine;

/// <summary>
/// This mission node waits until there won't be any conflicts with other mission
/// events such as nearby enemies or crew dialogue.
/// </summary>
public class AwaitLull : MissionNode
{
    /// <summary>
    /// This is the amount of time to wait between checking for some time to kick off.
    /// A smaller time will check more frequently, a larger time reduces the resources
    /// allocated to checking.
    /// </summary>
    public float checkPeriod = 1f;

    /// <summary>
    /// This is how long the left screen message must be off before considering kicking
    /// off new events. Once the message clears, it's safe to start a new one.
    /// </summary>
    public float minCrewDelay = 2f;

    /// <summary>
    /// The player must be this many meters from any other persistent object for a lull.
    /// </summary>
    public float nearestPersistent = 200f;

    /// <summary>
    /// Real-time-independent of the check period: seconds since the crew message cleared, reset
    /// while one shows.
    /// </summary>
    private float crewTimer;
    private float timer;

    /// <summary>
    /// The crew timer runs every update, while the lull check runs only once per checkPeriod of
    /// scaled time.
    /// </summary>
    public override void UpdateNode()
    {
        base.UpdateNode();

        if (Manager<GameUIManager>.Exists
           && GameUIManager.CrewMessage != null)
        {
            crewTimer = 0;
        }
        else
        {
            crewTimer += Time.deltaTime;
        }

        if (timer < checkPeriod)
        {
            timer += Time.deltaTime;
        }
        else
        {
            CheckForLull();
            timer = 0;
        }
    }

    /// <summary>
    /// A lull needs: in game, no crew message for minCrewDelay seconds, no transition, and no
    /// persistent object but the player ship within nearestPersistent meters.
    /// </summary>
    void CheckForLull()
    {
        if (GameManager.Context != GameManager.GameContext.IN_GAME)
        {
            return;
        }

        if (crewTimer < minCrewDelay)
        {
            return; // Ignore while messages are on screen
        }

        if (GameManager.Transition != null)
        {
            return; // Ignore while transitioning to another scene
        }

        foreach (var persistent in GameWorld.ActivePersistents)
        {
            if (persistent == Player.PlayerShip)
            {
                continue;
            }
            var distance = Vector3.Distance(persistent.Position, Player.PlayerPosition);
            if (distance < nearestPersistent)
            {
                // Too close to something else.
                return;
            }
        }

        MoveNext();
    }
}
