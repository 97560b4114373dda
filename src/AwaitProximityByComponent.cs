using UnityEngine;

/// <summary>
/// This mission node waits until the player ship is within a certain proximity according
/// to a component type that is attached to an object. This can be used to
/// capture interesting targets quickly.
/// </summary>
public class AwaitProximityByComponent : MissionNode
{
    public string componentType;
    public float range = 100;

    private float timer;

    /// <summary>
    /// This is how often to check for ships, in seconds.
    /// </summary>
    public float checkPeriod = 1f;

    /// <summary>
    /// Fixed buffer: only the first 128 colliders in range are checked.
    /// </summary>
    Collider[] colliderCache = new Collider[128];

    /// <summary>
    /// Every checkPeriod of scaled time, advances if any collider within range has a component of
    /// the named type.
    /// </summary>
    public override void UpdateNode()
    {
        base.UpdateNode();
        timer += Time.deltaTime;
        if (timer > checkPeriod)
        {
            timer = 0;
            var results = Physics.OverlapSphereNonAlloc(Player.PlayerPosition, range, colliderCache);
            for (int i = 0; i < results; i++)
            {
                Component component = colliderCache[i].GetComponent(componentType);
                if (component != null)
                {
                    MoveNext(); // Found one
                    return;
                }
            }
        }
    }
}
