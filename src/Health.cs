using System;
using UnityEngine;

/// <summary>
/// Hit points of anything that can be shot: ship modules, fighters, missiles, asteroids, crates,
/// shield bubbles. Damage goes through armor, is reported with the attacker's team (OnDamaged) and
/// kills at zero (OnKilled, once). Owner, Rigidbody and Visible are those of the object or of the
/// nearest parent that has one, so a module answers with its ship's.
/// </summary>
public class Health : MonoBehaviour, IPoolableComponent
{
    public float maxHealth = 100f;
    /// <summary>
    /// Hit points left. An object that starts with none starts at maxHealth.
    /// </summary>
    public float current;
    /// <summary>
    /// Percentage of each hit that armor stops: 25 stops a quarter, 100 or more stops everything
    /// (see ArmorProtection).
    /// </summary>
    public float armorRating;
    /// <summary>
    /// Seconds a dead object keeps its collider before it is switched off; zero or less keeps it.
    /// Ship sets it to zero on modules of ships that are not the player's.
    /// </summary>
    public float colliderDeactivate;

    /// <summary>
    /// (this, damage taken after armor, team of the attacker or NEUTRAL).
    /// </summary>
    public event Action<Health, float, TeamId> OnDamaged;
    public event Action<Health> OnKilled;

    [NonSerialized]
    private bool _killed;

    [NonSerialized]
    private Collider _collider;
    [NonSerialized]
    private Owner _owner;
    [NonSerialized]
    private Rigidbody _rigidbody;
    [NonSerialized]
    private Visible _visible;
    // Owner, Rigidbody and Visible may come from a parent, so they are looked up again when the
    // object has moved under another parent (a module broken off its ship).
    [NonSerialized]
    private Transform _lookupParent;

    public Collider Collider
    {
        get
        {
            if (_collider == null)
            {
                _collider = GetComponent<Collider>();
            }
            return _collider;
        }
    }

    /// <summary>
    /// Share of maxHealth left; zero when maxHealth is not positive.
    /// </summary>
    public float HealthPercent
    {
        get
        {
            if (maxHealth <= 0f)
            {
                return 0f;
            }
            return current / maxHealth;
        }
    }

    /// <summary>
    /// False once killed, or while no hit points are left.
    /// </summary>
    public bool IsAlive
    {
        get { return !_killed && current > 0f; }
    }

    public Owner Owner
    {
        get
        {
            CheckParent();
            if (_owner == null)
            {
                _owner = GetComponentInParent<Owner>();
            }
            return _owner;
        }
    }

    public Rigidbody Rigidbody
    {
        get
        {
            CheckParent();
            if (_rigidbody == null)
            {
                _rigidbody = GetComponentInParent<Rigidbody>();
            }
            return _rigidbody;
        }
    }

    public Visible Visible
    {
        get
        {
            CheckParent();
            if (_visible == null)
            {
                _visible = GetComponentInParent<Visible>();
            }
            return _visible;
        }
    }

    private void Awake()
    {
        if (current <= 0f)
        {
            current = maxHealth;
        }
    }

    /// <summary>
    /// The part of damage that armor stops: armor is a percentage, capped at the whole hit.
    /// </summary>
    public float ArmorProtection(float damage, float armor)
    {
        if (damage <= 0f || armor <= 0f)
        {
            return 0f;
        }
        return damage * Mathf.Clamp01(armor * 0.01f);
    }

    /// <summary>
    /// Takes the hit less armor, reports it (OnDamaged, and the attacker to the victim's team) and
    /// kills at zero. Returns the part of the hit that was not needed: all of it when the object
    /// is already dead, the overkill (before armor) when the hit kills, else zero.
    /// </summary>
    public virtual float TakeDamage(float amount, Team attacker = null)
    {
        if (amount <= 0f)
        {
            return 0f;
        }
        if (!IsAlive)
        {
            return amount;
        }

        float effective = amount - ArmorProtection(amount, armorRating);
        if (effective <= 0f)
        {
            return 0f;
        }

        float taken = effective;
        float left = 0f;
        if (effective >= current)
        {
            taken = current;
            left = amount * (1f - current / effective);
        }
        current -= taken;

        TeamId aggressor = attacker != null ? attacker.teamId : TeamId.NEUTRAL;
        if (OnDamaged != null)
        {
            OnDamaged(this, taken, aggressor);
        }

        if (attacker != null)
        {
            Owner owner = Owner;
            if (owner != null && owner.teamId != attacker.teamId && Manager<TeamManager>.Exists)
            {
                TeamManager.DamageIncident(owner.teamId, attacker.teamId, taken);
            }
        }

        if (current <= 0f)
        {
            Kill();
        }
        return left;
    }

    /// <summary>
    /// Adds hit points up to maxHealth; the dead are not repaired.
    /// </summary>
    public void Repair(float amount)
    {
        if (_killed || amount <= 0f)
        {
            return;
        }
        current = System.Math.Min(current + amount, maxHealth);
    }

    /// <summary>
    /// Dies now: no hit points left, OnKilled raised. Only the first call counts.
    /// </summary>
    public void Kill()
    {
        if (_killed)
        {
            return;
        }
        _killed = true;
        if (current > 0f)
        {
            current = 0f;
        }

        if (OnKilled != null)
        {
            OnKilled(this);
        }

        if (colliderDeactivate > 0f && this != null)
        {
            Invoke("DeactivateCollider", colliderDeactivate);
        }
    }

    /// <summary>
    /// A pooled object comes back alive at full health with its collider on.
    /// </summary>
    public void Recommission()
    {
        CancelInvoke("DeactivateCollider");
        _killed = false;
        current = maxHealth;
        if (Collider != null)
        {
            Collider.enabled = true;
        }
    }

    private void DeactivateCollider()
    {
        if (_killed && Collider != null)
        {
            Collider.enabled = false;
        }
    }

    private void CheckParent()
    {
        if (transform.parent != _lookupParent)
        {
            _lookupParent = transform.parent;
            _owner = null;
            _rigidbody = null;
            _visible = null;
        }
    }
}
