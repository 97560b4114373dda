using UnityEngine;

/// <summary>
/// One beam, borrowed from the pool by a firing BeamModule. While its module holds it (sets Origin
/// every frame) it burns dps per second into Target, if Target is alive and within maxRange, and
/// draws a line from Origin to TargetPoint (to full range when punchThru or without a target).
/// Once the module lets go it puts itself back.
/// </summary>
public class BeamEffect : MonoBehaviour, IPoolableComponent
{
    /// <summary>
    /// Seconds between hit effects on a shield bubble, which absorbs the beam's damage.
    /// </summary>
    public const float SHIELD_EFFECT_INTERVAL = 0.1f;

    public float dps;
    public float maxRange;
    public bool punchThru;
    public BeamModule module;
    public Team team;

    public LineRenderer lineRenderer;

    private Transform _origin;
    private int _heldFrame;
    private float _shieldEffectTimer;
    private float _shieldEffectDamage;

    /// <summary>
    /// The beam's start; the module sets it every frame it fires, which is how the beam knows it
    /// is still held.
    /// </summary>
    public Transform Origin
    {
        get { return _origin; }
        set
        {
            _origin = value;
            _heldFrame = Time.frameCount;
        }
    }

    public Health Target { get; set; }

    public Vector3 TargetPoint { get; set; }

    private void Awake()
    {
        if (lineRenderer == null)
        {
            lineRenderer = GetComponent<LineRenderer>();
        }
        _heldFrame = Time.frameCount;
    }

    /// <summary>
    /// The module set Origin this frame or the last (its Update may run after ours).
    /// </summary>
    private bool Held
    {
        get { return _origin != null && module != null && Time.frameCount - _heldFrame <= 1; }
    }

    private void Update()
    {
        if (!Held)
        {
            return;
        }

        transform.position = _origin.position;

        if (Target != null && Target.IsAlive && InRange(TargetPoint))
        {
            float amount = dps * Time.deltaTime;
            ShieldBubble bubble = Target as ShieldBubble;
            if (bubble != null)
            {
                bubble.TakeDamage(amount, team);
                _shieldEffectDamage += amount;
                _shieldEffectTimer -= Time.deltaTime;
                if (_shieldEffectTimer <= 0f)
                {
                    bubble.DamageEffect(TargetPoint, _shieldEffectDamage);
                    _shieldEffectTimer = SHIELD_EFFECT_INTERVAL;
                    _shieldEffectDamage = 0f;
                }
            }
            else
            {
                Target.TakeDamage(amount, team);
            }
        }
    }

    private void LateUpdate()
    {
        if (!Held)
        {
            Release();
            return;
        }

        if (lineRenderer != null)
        {
            Vector3 start = _origin.position;
            Vector3 end = TargetPoint;
            if (Target == null || punchThru)
            {
                Vector3 direction = Target != null ? TargetPoint - start : _origin.forward;
                if (direction == Vector3.zero)
                {
                    direction = _origin.forward;
                }
                end = start + direction.normalized * maxRange;
            }
            lineRenderer.enabled = true;
            lineRenderer.SetPosition(0, start);
            lineRenderer.SetPosition(1, end);
        }
    }

    private bool InRange(Vector3 point)
    {
        return (point - _origin.position).sqrMagnitude <= maxRange * maxRange;
    }

    private void Release()
    {
        Target = null;
        module = null;
        _origin = null;
        if (lineRenderer != null)
        {
            lineRenderer.enabled = false;
        }

        PooledObject pooled = GetComponent<PooledObject>();
        if (pooled != null)
        {
            pooled.Decommission();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void Recommission()
    {
        Target = null;
        module = null;
        _origin = null;
        punchThru = false;
        _heldFrame = Time.frameCount;
        _shieldEffectTimer = 0f;
        _shieldEffectDamage = 0f;
    }
}
