using System;

/// <summary>
/// Small numeric helpers.
/// </summary>
public static class MiscUtil
{
    /// <summary>
    /// Whether a and b differ by no more than epsilon (an absolute tolerance, as for module
    /// positions on the ship grid).
    /// </summary>
    public static bool NearlyEqual(float a, float b, float epsilon)
    {
        return Math.Abs(a - b) <= epsilon;
    }
}
