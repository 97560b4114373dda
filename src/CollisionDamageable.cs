/*
 * Turns collisions with moving bodies into damage on this object's Health: a hit counts only if
 * the other object or a parent has a Rigidbody and the impulse magnitude reaches
 * COLLISION_MIN_IMPULSE.
 */
using UnityEngine;

public class CollisionDamageable : MonoBehaviour
{
    public float impulseDamage = 1;   // damage per unit of collision impulse

    public const float COLLISION_MIN_IMPULSE = 12;

    private Health _health;
    private Health Health
    {
        get {
            if ( _health == null )
            {
                _health = GetComponent<Health>();
            }
            return _health;
        }
    }
    private void OnCollisionEnter(Collision collision)
    {
        var collisionRigidbody = collision.gameObject.GetComponentInParent<Rigidbody>();
        if ( collisionRigidbody == null )
        {
            // collisions with static geometry don't matter right now
            return;
        }

        var impulse = collision.impulse.magnitude;
        if ( impulse < COLLISION_MIN_IMPULSE )
            return;

        // The full impulse is scaled, not the excess over the minimum: an impulse of 20 with
        // impulseDamage 1 deals 20, while 11.9 deals none.
        var damage = impulse * impulseDamage;
        Health.TakeDamage(damage, null);
    }
}
