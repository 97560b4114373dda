using UnityEngine;

public class RotatingStation : MonoBehaviour
{
	public PersistentObject orbitted;
	public float rotationForce;
	public float homingAccel;
	Vector3 _home;

	Rigidbody _rigid;
	Rigidbody Rigid
	{
		get
		{
			if(_rigid == null)
			{
				_rigid = GetComponent<Rigidbody>();
			}
			return _rigid;
		}
	}

	// Use this for initialization
	void Start()
	{
		_home = transform.localPosition;
	}

	// Update is called once per frame
	void Update()
	{
		// keep spinning
		if(Rigid.angularVelocity.magnitude < rotationForce)
		{
			// The torque is a velocity change scaled by frame time, added only while the spin is
			// below rotationForce.
			Vector3 torque = transform.up * rotationForce * Time.deltaTime;
			Rigid.AddTorque(torque, ForceMode.VelocityChange);
		}
		// drift back toward the home position
		Vector3 diff = _home - transform.localPosition;
		// Homing starts only beyond sqrt(10), roughly 3.16 units, from home, which leaves a small
		// free-drift zone.
		if(diff.sqrMagnitude > 10)
		{
			Vector3 dir = diff.normalized;
			Vector3 force = dir * homingAccel;
			Rigid.AddForce(force, ForceMode.Acceleration);
		}

	}
}
