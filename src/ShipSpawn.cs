/*
 * Warps a pooled ship in once its spawn point is clear. Setting Ship hides the ship at a tiny
 * scale and sizes this effect to the ship's radius. Update waits until no collider on the team
 * collision layers lies within the radius plus 10. Then it activates the ship, plays the warp
 * sound and particles, grows the ship to its normal scale at 2 units per second, and finally
 * returns itself to the pool.
 */
using UnityEngine;

public class ShipSpawn : MonoBehaviour, IPoolableComponent
{
    private Ship _ship;
    private ParticleSystem[] particles;
    private bool coastClear;
    private float scale;
    private float normalScale;
    private PooledObject pooled;

    public Ship Ship
    {
        set
        {
            _ship = value;
            scale = 0.01f;
            normalScale = _ship.Scale;
            transform.position = _ship.transform.position;
            transform.localScale = new Vector3(_ship.Radius, _ship.Radius, _ship.Radius);
            _ship.transform.localScale = new Vector3(scale, scale, scale);
            _ship.gameObject.SetActive(false);
        }
    }

    public void Recommission()
    {
        coastClear = false;
        foreach (ParticleSystem ps in particles)
        {
            ps.Stop();
            ps.Clear();
        }
    }

    private void Awake()
    {
        particles = GetComponentsInChildren<ParticleSystem>();
        pooled = GetComponent<PooledObject>();
    }

    /// <summary>
    /// One slot is enough, since only whether any collider overlaps matters.
    /// </summary>
    private Collider[] colliders = new Collider[1];

    private void Update()
    {
        if (!coastClear && _ship != null)
        {
            // While anything overlaps, the ship stays hidden and the check repeats every frame.
            if (Physics.OverlapSphereNonAlloc(transform.position, _ship.Radius + 10f, colliders, TeamManager.CollisionLayerMask) > 0)
            {
                return;
            }
            else
            {
                coastClear = true;
                _ship.gameObject.SetActive(true);

                SoundManager.PlaySound(SoundManager.GameSound.WARP_IN, transform.position, 0.5f);

                foreach (ParticleSystem ps in particles)
                {
                    ps.Play();
                }
            }
        }
        else if ( _ship != null && scale < normalScale )
        {
            scale = Mathf.MoveTowards(scale, normalScale, Time.deltaTime * 2f);
            _ship.Scale = scale;
        }
        else
        {
            // Also reached at once when no ship was ever assigned.
            pooled.Decommission();
        }
    }
}
