using UnityEngine;

/// <summary>
/// A world object that AI ships steer away from while they are within its danger radius.
/// </summary>
public interface IAIDangerHint
{
    Vector3 Position { get; }
    float DangerRadius { get; }
}
