/*
 * Runs one module's beam weapon. Each Update forces Firing off when the target is gone or beyond
 * the ship's beam range, takes a beam effect from the owning team's BeamInstance while firing and
 * drops it when not, aims it at the nearest qualifying hit on the line to the target, and fades a
 * sound in or out. Firing and Target are set from outside; Update only ever turns Firing off. The
 * beam's damage per second is damage per energy times module energy per second times Efficacy,
 * which coolingBoost raises.
 */
using UnityEngine;

public class BeamModule : ShipModule {
    public ParticleSystem chargeEffect;

    [System.NonSerialized]
    public float coolingBoost;

    [System.NonSerialized]
    private BeamEffect _beam;

    private bool _firing;
    private AudioSource audiosource;
    
    private Vector3 projectionHit;
    private Health projectionTarget;

    /// <summary>
    /// Fixed buffer for non-allocating raycasts; hits beyond 64 along one ray are not reported.
    /// </summary>
    private RaycastHit[] hitCache = new RaycastHit[64];

    public override float Efficacy
    {
        // Example: a coolingBoost of 0.5 makes Efficacy 1.5 times the base value.
        get { return base.Efficacy * (1f + coolingBoost); }
    }

    public override float ThreatLevel
    {
        get
        {
            if (this.Ship == null || this.Ship.Beams == null) { return 0f; ;}
            // A tenth of max health plus sustained damage rate scaled by range in hundreds and by
            // 1.25; for example DPE 2, 10 energy per second and range 300 give 2 × 10 × 3 × 1.25 =
            // 75.
            return (Health.maxHealth * 0.10f) + (this.Ship.Beams.DamagePerEnergy * this.Ship.Beams.ModuleEnergyPerSecond * (this.Ship.Beams.Range * 0.01f) * 1.25f);
        }
    }

    public bool Charging { get; set; }

    public bool Firing
    {
        get { return _firing; }
        set { _firing = value; }
	}

    public Health Target { get; set; }

    void Awake()
    {
        audiosource = GetComponent<AudioSource>();

        if (audiosource != null)
        {
            audiosource.volume = 0f;
        }
    }

    void Update ()
    {
        var emission = chargeEffect.emission;
        emission.enabled = Charging;

        bool soundActive = false;

        if (Target == null || Target.gameObject == null)
        {
            Firing = false;
        }
        else
        {
            float distance = Vector3.Distance(Ship.Position, Target.transform.position);

            if (distance > Ship.Beams.Range)
            {
                Firing = false;
            }
        }

        if (_beam != null && Target != null)
        {
            if (Target.IsAlive)
            {
                _beam.punchThru = false;
            }
            else
            {
                _beam.punchThru = true;
            }
        }

        if (Firing)
        {
            if (_beam == null)
            {
                // The effect is fetched once and kept in _beam until firing stops, when it is
                // released below.
                _beam = Ship.Owner.Team.BeamInstance;
            }

            _beam.module = this;
            _beam.transform.position = transform.position;
            _beam.Origin = transform;

            _beam.team = Ship.Owner.Team;
            // dps must be set before GetProjectionTarget, which compares each shield bubble's
            // current value against it.
            _beam.dps = Ship.Beams.DamagePerEnergy * Ship.Beams.ModuleEnergyPerSecond * Efficacy;
            _beam.maxRange = Ship.Beams.Range;

            GetProjectionTarget();

            if (projectionTarget != null)
            {
                _beam.Target = projectionTarget;
                _beam.TargetPoint = projectionHit;

                if (projectionTarget.IsAlive) soundActive = true;
            }
            else
            {
                // Nothing qualifying was hit, so the beam has no target and the sound fades this
                // frame.
                _beam.Target = null;
            }
        }
        else if (_beam != null)
        {
            _beam.Target = null;
            _beam = null;
        }

        if (audiosource != null)
        {
            // Fading in reaches full volume in half a second with pitch easing toward 2; fading
            // out takes a third of a second, then the source stops and pitch resets to 1.
            if (soundActive)
            {
                if (!audiosource.isPlaying)
                {
                    audiosource.Play();                    
                }

                audiosource.volume = Mathf.MoveTowards(audiosource.volume, 1f, Time.deltaTime * 2f);
                audiosource.pitch = Mathf.Lerp(audiosource.pitch, 2f, 0.1f);
            }
            else
            {
                audiosource.volume = Mathf.MoveTowards(audiosource.volume, 0f, Time.deltaTime * 3f);
                audiosource.pitch = Mathf.Lerp(audiosource.pitch, 1f, 0.1f);

                if (audiosource.volume == 0f)
                {
                    audiosource.Stop();
                    audiosource.pitch = 1f;
                }
            }
        }
	}
    
    /// <summary>
    /// Stops the sound at once instead of leaving it to Update's fade.
    /// </summary>
    public override void ModuleDestroyed()
    {
        base.ModuleDestroyed();
        if (audiosource != null) audiosource.Stop();
    }

    /// <summary>
    /// Casts from the module toward Target up to beam range and keeps the closest hit by squared
    /// distance that is either a raised non-friendly shield bubble whose current value exceeds the
    /// beam's dps, or a living non-friendly Health. Weaker shields are skipped, so a hit behind
    /// them can win. projectionTarget ends null when nothing qualifies, and projectionHit then
    /// keeps its previous value.
    /// </summary>
    private void GetProjectionTarget()
    {
        projectionTarget = null;
        if (Target == null) return;

        var numHits = Physics.RaycastNonAlloc(transform.position, Target.transform.position - transform.position, hitCache, Ship.Beams.Range, TeamManager.Instance.beamCollisionMask);

        float bestDistance = float.MaxValue;
        for(int i = 0; i < numHits; i++)
        {
            var hitBubble = hitCache[i].collider.GetComponent<ShieldBubble>();
            if (hitBubble != null)
            {
                if (hitBubble.shieldsUp && !Ship.Owner.IsFriend(hitBubble.Owner))
                {
                    if (hitBubble.current > _beam.dps)
                    {
                        float distance = (transform.position - hitCache[i].point).sqrMagnitude;

                        if (distance < bestDistance)
                        {
                            bestDistance = distance;
                            projectionHit = hitCache[i].point;
                            projectionTarget = hitBubble;
                        }
                    }
                }
            }

            var hitHealth = hitCache[i].collider.GetComponent<Health>();
            if (hitHealth != null)
            {
                if (hitHealth.IsAlive && !Ship.Owner.IsFriend(hitHealth.Owner))
                {
                    float distance = (transform.position - hitCache[i].point).sqrMagnitude;

                    if (distance < bestDistance)
                    {
                        bestDistance = distance;
                        projectionHit = hitCache[i].point;
                        projectionTarget = hitHealth;
                    }
                }
            }
        }
    }
}
