/*
 * A pooled debris piece that carries one broken module. Setting Module moves the piece onto the
 * module and makes the module its child. After breakDelay the piece gets one outward push from the
 * origin body. After deathDelay it lets any Dropper on the module drop, spawns the death effect
 * and sound, and adds a SmoothRemove whose completion returns the piece to its pool or destroys
 * it. Recommission clears the flags and destroys the carried module, so a reused piece starts
 * empty.
 */
using UnityEngine;

public class ModuleShatter : MonoBehaviour, IPoolableComponent
{
    public GameObject deathPrefab;
    public Rigidbody origin;
    public float breakDelay;
    public float deathDelay = 1f;
    private Rigidbody _rigid;

    public Rigidbody Rigidbody
    {
        get
        {
            if (_rigid == null) { _rigid = GetComponent<Rigidbody>(); }
            return _rigid;
        }
    }

    private ShipModule _module;

    public ShipModule Module
    {
        set
        {
            _module = value;
            // Start out at the module position
            transform.position = _module.transform.position;

            // Snatch the module off before it goes into the pool
            _module.transform.parent = transform;
        }
    }

    private PooledObject _pooled;

    private PooledObject Pooled
    {
        get
        {
            if (_pooled == null) { _pooled = GetComponent<PooledObject>(); }
            return _pooled;
        }
    }

    private float timer;
    private bool broken;
    private bool destroyed;

    private void Update()
    {
        // Once destroyed is set, the timer stops and the piece only waits for SmoothRemove to call
        // Die.
        if (destroyed) { return; }

        timer += Time.deltaTime;

        if (timer > breakDelay && !broken)
        {
            if (origin != null)
            {
                Rigidbody.AddExplosionForce(6f, origin.transform.position, 0f, 0f, ForceMode.VelocityChange);
            }

            broken = true;
        }

        if (timer > deathDelay && !destroyed)
        {
            // Module must be set before deathDelay passes, since this reads _module without a null
            // check.
            Dropper dropper = _module.GetComponent<Dropper>();
            if (dropper != null)
            {
                dropper.Drop();
            }

            GameObject go = PoolingManager.GetInstance(deathPrefab.name);
            go.transform.position = transform.position;

            SmoothRemove remove = gameObject.AddComponent<SmoothRemove>();
            remove.OnRemoveComplete = Die;
            remove.minLife = 0.2f;

            SoundManager.PlaySound(SoundManager.GameSound.MODULE_DEATH, transform.position, 0.5f);

            destroyed = true;
        }
    }

    public void Recommission()
    {
        broken = false;
        destroyed = false;
        timer = 0f;

        if (_module != null)
        {
            // The module stayed parented to the piece until now, so destroying it here keeps it
            // out of the pool.
            Destroy(_module.gameObject);
            _module = null;
        }
    }

    private void Die()
    {
        if (Pooled != null)
        {
            Pooled.Decommission();
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
