/*
 * Fades an object out over minLife seconds. On Start it stops child particle systems and records
 * light intensity, scale, trail times and flare scale, then scales them all each frame by a linear
 * fade. Once minLife has passed and no particle system is alive, it restores the recorded values,
 * invokes OnRemoveComplete and removes only itself. With no callback, it destroys the whole
 * GameObject instead. Disabling the object also restores and removes the component.
 */
using UnityEngine;
using System;

public class SmoothRemove : MonoBehaviour
{
    /// <summary>
    /// Seconds over which the fade goes from 1 to 0, and the minimum lifetime.
    /// </summary>
    public float minLife = 0.5f;

    private float age;

    private ParticleSystem[] particleSystems;
    private TrailRenderer[] trailRenderers;
    private float[] normalTrailTimes;

    private Light _light;
    private float normalLightIntensity;
    private Vector3 normalScale;

    private ProFlare flare;
    private float flareScale;

    /// <summary>
    /// When set, the object is kept and this is invoked after the recorded values are restored.
    /// </summary>
    public Action OnRemoveComplete{
        get;
        set;
    }

    // Use this for initialization
    void Start()
    {
        // Stopping lets existing particles finish while no new ones are emitted.
        particleSystems = GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem system in particleSystems) {
            system.Stop();
        }
        _light = GetComponentInChildren<Light>();
        if (_light != null) {
            normalLightIntensity = _light.intensity;
        }
        normalScale = transform.localScale;

        trailRenderers = GetComponentsInChildren<TrailRenderer>();
        normalTrailTimes = new float[trailRenderers.Length];
        for(int i=0; i<trailRenderers.Length; i++){
            normalTrailTimes[i] = trailRenderers[i].time;
        }

        flare = GetComponentInChildren<ProFlare>();
        if(flare != null){
            flareScale = flare.GlobalScale;
        }
    }

    // Update is called once per frame
    void Update()
    {
        bool alive = false;
        age += Time.deltaTime;
        // With minLife 0.5, age 0.2 gives a fade of 0.6, and from 0.5 on the fade is 0.
        float fade = Mathf.Clamp(1 - (age / minLife), 0, 1);
        if (_light != null){
            _light.intensity = normalLightIntensity * fade;
        }
        // Scales down from the normal scale with the linear fade; Reset restores it.
        transform.localScale = normalScale * fade;

        for(int i=0; i<trailRenderers.Length; i++){
            trailRenderers[i].time = normalTrailTimes[i] * fade;
        }

        if(flare != null){
            flare.GlobalScale = flareScale * fade;
        }

        // Particle systems are only checked after minLife, so the object lasts at least that long
        // even if its particles have already died.
        if (age < minLife) {
            alive = true;
        } else {
            foreach (ParticleSystem system in particleSystems) {
                if (system.IsAlive()) {
                    alive = true;
                }
            }
        }
        if (alive == false) {
            if(OnRemoveComplete != null){
                // Restoring first hands the callback the object at its original scale, light and
                // trail times, with particles playing again.
                Reset();
                OnRemoveComplete();
                Destroy(this);
            }else{
                Debug.LogWarning(this+" did not have an OnRemoveComplete action");
                Destroy(gameObject);
            }
        }
    }

    void OnDisable(){
        Reset();
        Destroy(this);
    }

    public void Reset(){
        if(_light != null){
            _light.intensity = normalLightIntensity;
        }
        if(particleSystems != null){
            foreach(ParticleSystem particleSystem in particleSystems){
                // Clear then Play restarts the particle systems that Start stopped.
                particleSystem.Clear();
                particleSystem.Play();
            }
        }
        transform.localScale = normalScale;
        if(trailRenderers != null){
            for(int i=0; i<trailRenderers.Length; i++){
                trailRenderers[i].Clear();
                trailRenderers[i].time = normalTrailTimes[i];
            }
        }
        if(flare != null){
            flare.GlobalScale = flareScale;
        }
    }
}
