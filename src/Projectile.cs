/*
 * A pooled bullet that moves on the Rigidbody velocity its shooter sets and lives until Range
 * divided by speed seconds have passed. It damages a non-friendly Health whose collider its
 * trigger enters. Shield bubbles absorb it only when they hold at least its damage. Other targets
 * take the damage, an optional knockback, an impact effect and a sound, and the projectile then
 * either ends or flies on with what is left.
 */
using Sirenix.OdinInspector;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class Projectile : MonoBehaviour, IPoolableComponent
{
	PooledObject pooled;
	
	Owner _owner;
	public Owner Owner {
		get {
			if (_owner == null) _owner = GetComponent<Owner>();
			if (_owner == null) _owner = gameObject.AddComponent<Owner>();
			return _owner;
		}
	}

	Rigidbody _rigid;
	public Rigidbody Rigidbody {
		get {
			// Unity reports a destroyed object as equal to null, so this returns null after
			// destruction instead of calling GetComponent.
			if (this == null) return null;
			if (_rigid == null) _rigid = GetComponent<Rigidbody>();
			return _rigid;
		}
	}

	float _age;
	float _range;
	[ReadOnly]
	public float damage;
	[ReadOnly]
	public bool punchThru;

	public GameObject impactEffect;
	public bool kineticImpact = true;

	protected float maxLife;
	public float Age {
		get { return _age; }
	}
	public float Range {
		get {
			return _range;
		}
		set {
			// Velocity must already be set: Range 100 at speed 50 gives a 2 s life, and at zero
			// speed the range is left unchanged.
			var speed = Rigidbody.velocity.magnitude;
			if (speed <= 0) {
				Debug.LogError("Projectile velocity is zero");
				return;
			}
			_range = value;
			maxLife = _range / speed;
		}
	}

	public GameObject GameObject {
		get {
			return gameObject;
		}
	}

	protected virtual void Awake()
	{
		pooled = GetComponent<PooledObject>();
	}

	protected virtual void Update ()
	{
		_age += Time.deltaTime;
		if (_age > maxLife) Die();
	}

	protected virtual void Die ()
	{
		if (pooled != null) pooled.Decommission();
		else {
			Destroy(gameObject);
		}
	}

	void OnTriggerEnter (Collider other)
	{		
		if (other == null)
			return;

		// A projectile whose damage is spent passes through with no effect.
		if (damage < 0.1f)
			return;

		var health = other.GetComponent<Health>();
		if (health is ShieldBubble) {
			var bubble = (ShieldBubble) health;
			if (bubble != null && (!Owner.IsFriend(bubble.Owner))) {
				if (bubble.current >= damage) {
					// _owner has been filled by the Owner call in the check above.
					bubble.TakeDamage(damage, _owner.Team);
					bubble.DamageEffect(transform.position, damage);
					Die();
				}
			}
		} else if (health != null && health.IsAlive && !Owner.Team.IsFriend(health)) {
			// Knockback grows with the damage above 3: damage 8 pushes with a force of 150 along
			// the flight direction.
			if (damage > 3 && kineticImpact && health.Rigidbody != null) health.Rigidbody.AddForce(Rigidbody.velocity.normalized * (damage - 3) * 30);

			var left = health.TakeDamage(damage, Owner.Team);

			if (impactEffect != null) {
				var impact = PoolingManager.GetInstance(impactEffect);
				impact.transform.position = transform.position;
				impact.transform.rotation = transform.rotation;
				var rigid = impact.GetComponent<Rigidbody>();
				if (rigid != null && health.Rigidbody != null) {
					rigid.velocity = Rigidbody.velocity * 0.02f + health.Rigidbody.velocity * 0.75f;
				}
			}

			SoundManager.PlaySound(SoundManager.GameSound.PROJECTILE_IMPACT, transform.position, 0.1f, 1);

			// Punch-through rounds, and any hit on a player-team Health, keep flying with the
			// value TakeDamage returns as their new damage; all others end here.
			if (punchThru || health.Owner != null && health.Owner.teamId == TeamId.PLAYER) {
				damage = left;
				if (damage <= 0) Die();
			} else {
				damage = 0;
				Die();
			}
		}
	}

	public virtual void Recommission ()
	{
		_age = 0;
	}
}
