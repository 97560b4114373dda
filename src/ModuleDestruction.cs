/*
 * Turns modules knocked off a ship into one physics debris body, which later splits into separate
 * pieces. BreakModules must run first. It puts the body at the ship with the ship's velocity,
 * parents each module under it, marks each one destroyed, removes it from the ship and sums its
 * mass, then pushes the body away from the impact point. Once shatterDelay has passed, Update
 * hands each module child to a pooled ModuleShatter piece that takes the debris velocity and the
 * module's mass, then destroys the debris object.
 */
using System.Collections.Generic;
using UnityEngine;

public class ModuleDestruction : MonoBehaviour
{
    public GameObject breakPrefab;
    public GameObject shatterPrefab;
    public float shatterDelay = 1f;

    private Rigidbody _rigid;

    private Rigidbody Rigidbody
    {
        get
        {
            // Fetched on first use and cached.
            if (_rigid == null) { _rigid = GetComponent<Rigidbody>(); }
            return _rigid;
        }
    }

    private float timer = 0f;

    private void Update()
    {
        timer += Time.deltaTime;

        if (timer > shatterDelay)
        {
            // Only direct children are checked; each module is reparented to its shatter piece
            // inside the loop, so the children are walked from the last.
            for (int i = transform.childCount - 1; i >= 0; i--)
            {
                Transform child = transform.GetChild(i);
                ShipModule sm = child.GetComponent<ShipModule>();
                if (sm != null)
                {
                    ModuleShatter shatter = PoolingManager.GetInstance(shatterPrefab.name).GetComponent<ModuleShatter>();
                    shatter.Module = sm;
                    // Random lifetimes between 0.25 and 2.25 seconds spread out when the pieces
                    // die.
                    shatter.deathDelay = 0.25f + UnityEngine.Random.Range(0f, 2f);
                    shatter.origin = Rigidbody;
                    shatter.transform.parent = null;

                    Rigidbody rigid = shatter.GetComponent<Rigidbody>();
                    rigid.mass = sm.mass;

                    rigid.velocity = Rigidbody.velocity;

                    // With radius 0, the full velocity change of 1.3 applies whatever the
                    // distance, pushing each piece away from the debris centre.
                    rigid.AddExplosionForce(1.3f, Rigidbody.position, 0f, 0f, ForceMode.VelocityChange);
                }
            }
            SoundManager.PlaySound(SoundManager.GameSound.MODULE_SHATTER, transform.position, 1f);
            Destroy(gameObject);
        }
    }

    public void BreakModules(Vector3 origin, Ship ship, ICollection<ShipModule> modules)
    {
        transform.position = ship.Position;
        Rigidbody.velocity = ship.Rigid.velocity;

        if (breakPrefab != null)
        {
            GameObject go = PoolingManager.GetInstance(breakPrefab);
            go.transform.position = origin;
        }

        float totalMass = 0;
        SoundManager.PlaySound(SoundManager.GameSound.MODULE_BREAK, transform.position, 0.85f, 1f);

        foreach (ShipModule sm in modules)
        {
            sm.transform.parent = transform;
            sm.CollisionsDisabled = false;
            sm.Health.current = 0f;

            // Health is zeroed before ModuleDestroyed runs, and the module is removed from the
            // ship after it.
            sm.ModuleDestroyed();
            ship.RemoveModule(sm);
            sm.enabled = false;
            sm.transform.parent = transform;
            totalMass += sm.mass;
        }

        // Mass is set before the centre of mass is reset and the impulse is applied, so a heavier
        // chunk moves less under the fixed impulse of 15.
        Rigidbody.mass = totalMass;
        Rigidbody.ResetCenterOfMass();
        Rigidbody.AddExplosionForce(15f, origin, 0f, 0f, ForceMode.Impulse);

        // Runs once, after every module has been removed.
        ship.RefreshBuild();
    }
}
