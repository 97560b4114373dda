using UnityEngine;

/// <summary>
/// A light source planets are lit by (a star); planets fade with distance from it within its range.
/// </summary>
public interface IPlanetLight
{
    Vector3 Position { get; }
    float LightRange { get; }
}
