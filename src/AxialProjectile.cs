using UnityEngine;

/// <summary>
/// The axial cannon's charged shot. It flies straight for range units and punches through
/// whatever is not friendly to its team, spending its Damage on each hit until none is left;
/// shield bubbles soak up as much of it as they hold.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class AxialProjectile : MonoBehaviour, IPoolableComponent
{
	public float beamSpeed = 150f;
	public float range = 1000f;
	public GameObject impactEffect;

	public TeamId teamId;

	float _age;
	PooledObject _pooled;

	Rigidbody _rigid;
	public Rigidbody Rigid {
		get {
			if (_rigid == null) _rigid = GetComponent<Rigidbody>();
			return _rigid;
		}
	}

	public float Damage { get; set; }

	void Awake ()
	{
		_pooled = GetComponent<PooledObject>();
	}

	void Update ()
	{
		_age += Time.deltaTime;
		// Lifetime is the range at the launch speed.
		if (beamSpeed <= 0f || _age > range / beamSpeed) {
			Die();
		}
	}

	void OnTriggerEnter (Collider other)
	{
		if (other == null || Damage < 0.1f) return;

		Health health = other.GetComponent<Health>();
		if (health == null) return;

		Owner owner = health.Owner;
		Team team = Manager<TeamManager>.Exists ? TeamManager.GetTeam(teamId) : null;
		if (owner != null && (owner.teamId == teamId || (team != null && team.IsFriend(owner)))) return;

		ShieldBubble bubble = health as ShieldBubble;
		if (bubble != null) {
			if (!bubble.shieldsUp || bubble.current <= 0f) return;
			float absorbed = System.Math.Min(Damage, bubble.current);
			bubble.TakeDamage(absorbed, team);
			bubble.DamageEffect(transform.position, absorbed);
			Damage -= absorbed;
		} else {
			if (!health.IsAlive) return;
			Damage = health.TakeDamage(Damage, team);
			if (impactEffect != null) {
				GameObject impact = PoolingManager.GetInstance(impactEffect);
				if (impact != null) {
					impact.transform.position = transform.position;
					impact.transform.rotation = transform.rotation;
				}
			}
		}

		if (Damage < 0.1f) {
			Damage = 0f;
			Die();
		}
	}

	void Die ()
	{
		if (_pooled != null) {
			_pooled.Decommission();
		} else {
			Destroy(gameObject);
		}
	}

	public void Recommission ()
	{
		_age = 0f;
		Damage = 0f;
	}
}
