using UnityEngine;

/// <summary>
/// Flames on a damaged hull or module: the lower HealthRatio, the more fire. At a ratio of 1 the
/// particles stop emitting and the light goes out.
/// </summary>
public class BurnEffect : MonoBehaviour
{
    private ParticleSystem[] _particles;
    private float[] _normalRates;
    private Light _light;
    private float _normalIntensity;
    private float _healthRatio = 1f;

    /// <summary>
    /// Health left, 0 to 1, of what is burning.
    /// </summary>
    public float HealthRatio
    {
        get { return _healthRatio; }
        set
        {
            _healthRatio = Mathf.Clamp01(value);
            Apply();
        }
    }

    private void Awake()
    {
        _particles = GetComponentsInChildren<ParticleSystem>();
        _normalRates = new float[_particles.Length];
        for (int i = 0; i < _particles.Length; i++)
        {
            _normalRates[i] = _particles[i].emission.rateOverTime.constant;
        }

        _light = GetComponentInChildren<Light>();
        if (_light != null)
        {
            _normalIntensity = _light.intensity;
        }
        Apply();
    }

    private void Apply()
    {
        if (_particles == null)
        {
            return;
        }

        float burn = 1f - _healthRatio;
        for (int i = 0; i < _particles.Length; i++)
        {
            var emission = _particles[i].emission;
            emission.enabled = burn > 0f;
            emission.rateOverTime = _normalRates[i] * burn;
        }

        if (_light != null)
        {
            _light.intensity = _normalIntensity * burn;
        }
    }
}
