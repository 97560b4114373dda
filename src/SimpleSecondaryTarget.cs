/*
 * Exposes a GameObject as a secondary target by reading its Health and PersistentObject
 * components, each fetched once and then cached.
 */
using UnityEngine;

public class SimpleSecondaryTarget : MonoBehaviour, ISecondaryTarget
{
    public Health TargetHealth {
        get {
            // Unity treats a destroyed component as null, so a destroyed target yields no Health.
            if (this == null || gameObject == null)
                return null;

            if (_health == null) _health = GetComponent<Health>();
            return _health;
        }
    }

    public Visible Visible {
        get {
            return TargetHealth.Visible;
        }
    }

    PersistentObject _persistentObject;
    private PersistentObject Persistent {
        get {
            if (_persistentObject == null) _persistentObject = GetComponent<PersistentObject>();
            return _persistentObject;
        }
    }

    public Vector3 Position {
        get {
            // Without a PersistentObject, the position reads as the world origin.
            if (Persistent == null) return Vector3.zero;
            return Persistent.Position;
        }
    }

    public bool IsAlive {
        get {
            // Reads through Persistent, so the persistent object is fetched on first use.
            if (this == null || Persistent == null || gameObject == null)
                return false;
            // Liveness comes from the persistent object, not from the Health component.
            return Persistent.IsAlive;
        }
    }

    public EdgedarTarget EdgedarTarget {
        get {
            return Persistent.EdgedarTarget;
        }
    }

    public float radius;
    public float Radius {
        get {
            return radius;
        }
    }

    Health _health;
}
