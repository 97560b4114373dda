/*
 * Banks a child visual in proportion to how fast the object is yawing. Each frame, the change in
 * local Y angle per second sets a target roll, and the visual's Z angle moves toward it by at most
 * 90 degrees per second.
 */
using UnityEngine;

public class FighterRoll : MonoBehaviour, IPoolableComponent
{
    public Transform visual;
    public float rollFactor;
	Vector3 lastEuler;
	float targetAngle;
	public Vector3 visRoll;
	public Vector3 visualLocalEuler;

    public void Recommission ()
    {
		lastEuler = Vector3.zero;
		visRoll = Vector3.zero;
		targetAngle = 0;
    }

    void Start () {
		lastEuler = transform.localEulerAngles;

		if (visual == null) {
			Debug.LogWarning(this + " requires a visual");
			enabled = false;
		}
	}
	
	void Update () {
		var change = (transform.localEulerAngles.y - lastEuler.y) / Time.deltaTime;
		// Example: yawing at 45 degrees per second with rollFactor 0.5 gives a target roll of
		// -22.5 degrees.
		targetAngle = -change * rollFactor;
		visRoll.z = Mathf.MoveTowards(visRoll.z, targetAngle, Time.deltaTime * 90);
		visual.localRotation = Quaternion.Euler(visRoll);
		lastEuler = transform.localEulerAngles;
		visualLocalEuler = visual.localEulerAngles;
	}
}
