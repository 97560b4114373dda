/*
 * Spawns one pooled "Hull Burn" effect as a child once health drops below full, then passes the
 * current health fraction to its BurnEffect every frame.
 */
using UnityEngine;

public class HullBurn : MonoBehaviour
{
    public BurnEffect effect;

    private GameObject hullburn;
    private Health health;

    void Awake()
    {
        health = GetComponent<Health>();
    }

    void Update()
    {
        var healthPercent = health.HealthPercent;
        // The null check stops a second effect from spawning while one is already attached.
        if (healthPercent < 1 && hullburn == null)
        {
            SpawnEffect();
        }
        if (effect != null)
        {
            effect.HealthRatio = healthPercent;
        }
    }

    private void SpawnEffect()
    {
        hullburn = PoolingManager.GetInstance("Hull Burn");
        hullburn.transform.parent = transform;
        hullburn.transform.localScale = Vector3.one;
        var pos = Random.insideUnitSphere * 0.5f;
        // Only x and z keep the random offset, up to 0.5 each, so the effect always sits one local
        // unit up.
        pos.y = 1;
        hullburn.transform.localPosition = pos;
        // Any BurnEffect assigned in the inspector is replaced by the spawned one.
        effect = hullburn.GetComponent<BurnEffect>();
    }
}
