/*
 * Picks a random horizontal direction at Start and every changePeriod seconds, and accelerates the
 * rigidbody along it while its speed is below targetSpeed.
 */
using UnityEngine;

/// <summary>
/// Moves a rigidbody in random directions
/// </summary>
public class RandomRigidMotion : MonoBehaviour
{
    private Rigidbody _rigid;
    public float targetSpeed;
    public float changePeriod;
    public float acceleration;
    private float timer;
    private Vector3 dir;

    void Start()
    {
        _rigid = GetComponent<Rigidbody>();
        dir = Random.onUnitSphere;
        // Zeroing y without renormalizing leaves a shorter vector, so a near-vertical pick gives
        // almost no push until the next change.
        dir.y = 0;
    }

    void Update()
    {
        if ( _rigid == null )
        {
            Debug.LogWarning( "Expected rigid, disabling" );
            enabled = false;
            return;
        }

        timer += Time.deltaTime;
        if ( timer > changePeriod )
        {
            timer = 0;
            dir = Random.onUnitSphere;
            dir.y = 0;
        }

        if ( _rigid.velocity.magnitude < targetSpeed )
        {
            _rigid.AddForce( dir * acceleration * Time.deltaTime, ForceMode.Acceleration );
        }
    }
}
