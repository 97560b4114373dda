/*
 * Gives its object a random rotation, regenerates its Health toward max at repairRate per second,
 * and calls the attached Dropper on the first kill only.
 */
using UnityEngine;

public class SealedBox : MonoBehaviour
{
	public float repairRate;

	private Health _health;
	private bool dropped;

	private void Start ()
	{
		_health = GetComponent<Health>();
		if (_health == null)
		{
			Debug.LogWarning(this + " expected health component");
		}

		_health.OnKilled -= OnKilled;
		_health.OnKilled += OnKilled;

		transform.rotation = Random.rotation;
	}

	private void Update ()
	{
		_health.current = Mathf.MoveTowards(_health.current, _health.maxHealth, Time.deltaTime * repairRate);
	}

	private void OnKilled(Health health)
	{
		// Further kill callbacks are ignored.
		if (dropped) return;
		dropped = true;

		var dropper = GetComponent<Dropper>();
		dropper.Drop();
	}
}
