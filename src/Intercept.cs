using UnityEngine;

/// <summary>
/// Aiming and steering geometry for turrets, aim assist, AI ships and drones. Ships turn about the
/// world up axis (y); angles are in degrees unless stated.
/// </summary>
public static class Intercept
{
    /// <summary>
    /// The point to aim at so that a shot fired now at shotSpeed (relative to the shooter, whose
    /// velocity it inherits) meets a target moving at constant velocity. Works in the shooter's
    /// frame: the target starts at d = targetPosition - shooterPosition and moves at
    /// v = targetVelocity - shooterVelocity, and the shot covers shotSpeed * t in time t, so t is the
    /// smallest positive root of (v.v - s^2) t^2 + 2 (d.v) t + d.d = 0. The aim point is
    /// targetPosition + v * t. When the shot can never catch the target, it is the target's current
    /// position.
    /// </summary>
    public static Vector3 FirstOrderIntercept(Vector3 shooterPosition, Vector3 shooterVelocity, float shotSpeed, Vector3 targetPosition, Vector3 targetVelocity)
    {
        Vector3 relativePosition = targetPosition - shooterPosition;
        Vector3 relativeVelocity = targetVelocity - shooterVelocity;
        float t = FirstOrderInterceptTime(shotSpeed, relativePosition, relativeVelocity);
        return targetPosition + relativeVelocity * t;
    }

    /// <summary>
    /// Time until the shot meets the target, or 0 when it can't.
    /// </summary>
    private static float FirstOrderInterceptTime(float shotSpeed, Vector3 relativePosition, Vector3 relativeVelocity)
    {
        float a = Vector3.Dot(relativeVelocity, relativeVelocity) - shotSpeed * shotSpeed;
        float b = 2f * Vector3.Dot(relativePosition, relativeVelocity);
        float c = Vector3.Dot(relativePosition, relativePosition);

        if (c <= 0f)
        {
            // Already there.
            return 0f;
        }

        if (Mathf.Abs(a) < 1e-6f)
        {
            // Target as fast as the shot: linear, b t + c = 0; only a closing target is met.
            if (b < 0f)
            {
                return -c / b;
            }
            return 0f;
        }

        float discriminant = b * b - 4f * a * c;
        if (discriminant < 0f)
        {
            return 0f;
        }

        float root = Mathf.Sqrt(discriminant);
        float t1 = (-b - root) / (2f * a);
        float t2 = (-b + root) / (2f * a);
        float first = System.Math.Min(t1, t2);
        float second = System.Math.Max(t1, t2);
        if (first > 0f)
        {
            return first;
        }
        if (second > 0f)
        {
            return second;
        }
        return 0f;
    }

    /// <summary>
    /// Signed angle in degrees, in the horizontal plane, from the transform's forward to direction:
    /// positive when direction lies to the right (clockwise seen from above, the way a positive
    /// turn about y goes), in (-180, 180]. 0 for a direction with no horizontal part.
    /// </summary>
    public static float DeltaDegrees(Transform transform, Vector3 direction)
    {
        Vector3 forward = transform.forward;
        if (direction.x == 0f && direction.z == 0f)
        {
            return 0f;
        }
        float forwardAngle = Mathf.Atan2(forward.x, forward.z);
        float directionAngle = Mathf.Atan2(direction.x, direction.z);
        float delta = (directionAngle - forwardAngle) * Mathf.Rad2Deg;
        while (delta > 180f)
        {
            delta -= 360f;
        }
        while (delta <= -180f)
        {
            delta += 360f;
        }
        return delta;
    }

    /// <summary>
    /// Whether target lies inside one of the two circles the transform would fly if it turned as
    /// hard as it can either way: radius speed / turnRate (turnRate in radians per second, as
    /// Vector3.RotateTowards takes it), centred to the transform's left and right, in the horizontal
    /// plane. margin widens the circles. Such a target can't be reached by turning toward it. A
    /// transform that can't turn (turnRate 0 or less) has circles of endless size.
    /// </summary>
    public static bool InTurningRadius(Transform transform, Vector3 target, float speed, float turnRate, float margin)
    {
        if (turnRate <= 0f)
        {
            return true;
        }
        float radius = speed / turnRate;
        // Right of the forward direction in the horizontal plane (forward turned 90 degrees clockwise).
        Vector3 forward = transform.forward;
        Vector3 right = new Vector3(forward.z, 0f, -forward.x).normalized;
        Vector3 position = transform.position;
        Vector3 rightCentre = position + right * radius;
        Vector3 leftCentre = position - right * radius;
        Vector3 flatTarget = new Vector3(target.x, position.y, target.z);
        float reach = radius + margin;
        return Vector3.Distance(flatTarget, rightCentre) < reach || Vector3.Distance(flatTarget, leftCentre) < reach;
    }
}
