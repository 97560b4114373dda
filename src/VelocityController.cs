using UnityEngine;

/// <summary>
/// Holds the speed of its object's Rigidbody to maxSpeed in every physics step. Its presence on the
/// player ship is what the mission node AwaitMetricSuppressor waits for.
/// </summary>
public class VelocityController : MonoBehaviour
{
    public float maxSpeed = 50f;

    private Rigidbody _rigid;

    private void FixedUpdate()
    {
        if (_rigid == null)
        {
            _rigid = GetComponent<Rigidbody>();
            if (_rigid == null)
            {
                return;
            }
        }

        if (_rigid.velocity.sqrMagnitude > maxSpeed * maxSpeed)
        {
            _rigid.velocity = Vector3.ClampMagnitude(_rigid.velocity, maxSpeed);
        }
    }
}
