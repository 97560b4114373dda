/*
 * A Health subclass for a ship's shield bubble. TakeDamage removes the full amount but returns 0,
 * and it collapses the shield below 10 percent health; the shield can rise again only once health
 * climbs above 25 percent. Update grows or shrinks the bubble toward Radius, switches its collider
 * on or off, sets the particle alpha from the current strength, and fades out the hit sound that
 * DamageEffect turns up.
 */
using UnityEngine;

public class ShieldBubble : Health
{
    public const float COLLAPSE_RATIO = 0.1f;
    public const float RECOVER_RATIO = 0.25f;

    public GameObject burnEffect;
    public float maxStrengthVisual = 5000f;
    public bool shieldsUp;

    private float _radius;
    public float Radius
    {
        get
        {
            return _radius;
        }
        set
        {
            _radius = value;
        }
    }

    public bool CanRaise
    {
        get
        {
            return (HealthPercent > RECOVER_RATIO);
        }
    }

    private ParticleSystem particles;
    private Forge3D.Forcefield _forceField;
    private AudioSource _audio;
    private bool _collapsed;

    private PersistentObject _persistent;

    private PersistentObject Persistent
    {
        get
        {
            if (_persistent == null) { _persistent = GetComponentInParent<PersistentObject>(); }
            return _persistent;
        }
    }

    private void Awake()
    {
        particles = GetComponentInChildren<ParticleSystem>();
        _forceField = GetComponent<Forge3D.Forcefield>();
        _audio = GetComponent<AudioSource>();
    }

    private void Update()
    {
        if (_collapsed && HealthPercent > RECOVER_RATIO)
        {
            // Clearing _collapsed does not raise the shield by itself, because TakeDamage also
            // cleared shieldsUp and it must be set again.
            _collapsed = false;
        }

        float radius = transform.localScale.x;

        if (shieldsUp && !_collapsed)
        {
            radius = Mathf.Lerp(radius, Radius, Time.deltaTime * 5f);
            Collider.enabled = true;
        }
        else
        {
            // Shrinks toward 0.01 rather than 0, closing a share of the gap set by 5 times the
            // frame time.
            radius = Mathf.Lerp(radius, 0.01f, Time.deltaTime * 5f);
            Collider.enabled = false;
        }


        // Scale is only written when the lerp gave a real number.
        if (!float.IsNaN(radius))
        {
            transform.localScale = new Vector3(radius, radius, radius);
        }

        Gradient gr = particles.main.startColor.gradient;

        // Square root of strength: a shield at a quarter of maxStrengthVisual, e.g. 1250 of 5000,
        // is drawn at half alpha, and values above the cap clamp to 1.
        float alpha = Mathf.Clamp(Mathf.Sqrt(current / maxStrengthVisual), 0f, 1f);

        // Only the first two alpha keys change, so the gradient needs at least two.
        GradientAlphaKey[] keys = gr.alphaKeys;
        keys[0].alpha = alpha;
        keys[1].alpha = alpha;

        gr.SetKeys(gr.colorKeys, keys);

        var main = particles.main;
        main.startColor = gr;

        // Cool down the audio
        if (_audio != null && _audio.isPlaying)
        {
            _audio.volume = Mathf.MoveTowards(_audio.volume, 0f, Time.deltaTime);

            if (_audio.volume == 0f)
            {
                _audio.Stop();
            }
        }
    }

    public override float TakeDamage(float amount, Team attacker = null)
    {
        current -= amount;

        if (HealthPercent < COLLAPSE_RATIO)
        {
            shieldsUp = false;
            _collapsed = true;
        }

        return 0f;
    }

    public void Collapse()
    {
        _collapsed = true;
    }

    public void DamageEffect(Vector3 point, float amount)
    {
        _forceField.OnHit(point, 0f, 1f);

        if (burnEffect != null)
        {
            GameObject burn = PoolingManager.GetInstance(burnEffect);
            burn.transform.position = point;
            burn.transform.localScale = Vector3.one;
            burn.transform.parent = GameManager.Instance.transients;
        }

        if (_audio != null)
        {
            if (!_audio.isPlaying)
            {
                _audio.Play();
            }
            // Each hit adds 0.15 volume per point of damage, capped at 0.65, and Update drains it
            // by 1 per second until it stops.
            _audio.volume = Mathf.Clamp(_audio.volume + amount * 0.15f, 0f, 0.65f);
        }
    }
}
