using UnityEngine;

/// <summary>
/// Something secondary weapons (missiles, beams, drones) can lock on to.
/// </summary>
public interface ISecondaryTarget
{
    Vector3 Position { get; }
    bool IsAlive { get; }
    float Radius { get; }
    Health TargetHealth { get; }
    Visible Visible { get; }
}
