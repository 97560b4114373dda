/*
 * Drives a drifting asteroid. On start it picks a random uniform scale, multiplies its mass by
 * that scale and subscribes to its Health's kill event. About once per second it tops up its spin
 * and pulls the body back toward its starting local position when it has drifted too far. On death
 * it spawns a pooled explosion matching its position, scale and velocity, asks its Dropper to
 * drop, adds one to the asteroid kill counter and plays a destruction sound. The Rigidbody and
 * Health are looked up lazily and cached on first use.
 */
using UnityEngine;

public class Asteroid : MonoBehaviour
{
    Rigidbody _rigid;

    Rigidbody Rigid
    {
        get
        {
            if (_rigid == null)
            {
                _rigid = GetComponent<Rigidbody>();
            }
            return _rigid;
        }
    }

    Health _health;

    Health Health
    {
        get
        {
            if (_health == null)
            {
                _health = GetComponent<Health>();
            }
            return _health;
        }
    }

    public GameObject explosionPrefab;

    public GameSound explosionSound;

    public float maxSpin = 1;
    public float minSpin = 0;

    public float minSize = 1;
    public float maxSize = 1;

    public float naturalForce = 1;
    public float maxHome = 50;

    float slowTimer;

    float spin;

    void Start()
    {
        float size = Random.Range(minSize, maxSize);
        transform.localScale = new Vector3(size, size, size);
        // Mass scales linearly with size, so a size of 2 doubles the prefab mass rather than
        // multiplying it by eight.
        Rigid.mass *= size;

        // Removing the handler before adding it keeps OnKilled attached to Health only once.
        this.Health.OnKilled -= OnKilled;
        this.Health.OnKilled += OnKilled;

        // A random starting phase in [0, 1) spreads asteroids' SlowUpdate calls over different
        // frames.
        slowTimer = Random.Range(0f, 1f);

        spinDirection = Random.onUnitSphere;

        spin = Random.Range(minSpin, maxSpin);

        startPos = this.transform.localPosition;
    }

    Vector3 spinDirection;
    Vector3 startPos;

    // Update is called once per frame
    void Update()
    {
        slowTimer += Time.deltaTime;
        if (slowTimer >= 1)
        {
            SlowUpdate();
            // Subtracting one rather than zeroing keeps the overshoot, so a timer at 1.03
            // continues from 0.03.
            slowTimer--;
        }
    }

    void SlowUpdate()
    {
        if (Rigid.angularVelocity.magnitude < this.spin)
        {
            Rigid.AddTorque(spinDirection * spin, ForceMode.Acceleration);
        }

        var offset = startPos - this.transform.localPosition;

        // Beyond maxHome units from the start position it accelerates back toward home. Otherwise,
        // an asteroid moving slower than 1 unit per second gets a random nudge along
        // spinDirection.
        if (offset.magnitude > this.maxHome)
        {
            Rigid.AddForce(offset.normalized * this.naturalForce, ForceMode.Acceleration);
        }
        else
        {
            if (Rigid.velocity.magnitude < 1)
            {
                Rigid.AddForce(this.spinDirection * Random.Range(0f, naturalForce), ForceMode.Acceleration);
            }
        }
    }

    void OnKilled(Health health)
    {
        if (explosionPrefab != null)
        {
            GameObject explosionClone = PoolingManager.GetInstance(explosionPrefab.gameObject);
            explosionClone.transform.position = transform.position;
            explosionClone.transform.localScale = transform.localScale;
            Rigidbody explosionRigid = explosionClone.GetComponent<Rigidbody>();
            explosionRigid.velocity = Rigid.velocity;
        }          

        Dropper dropper = GetComponent<Dropper>();

        dropper.Drop();

        Destroy(gameObject);
        LoreManager.AdjustValue("ASTEROIDS_KILLED", 1);

        float volume = 0.75f;
        float pitch = Random.Range(0.75f, 1.0f);

        SoundManager.PlaySound(SoundManager.GameSound.ASTEROID_DESTROYED, this.transform.position, volume, pitch);
    }
}
