using UnityEngine;

/// <summary>
/// Fades an object out over fadeTime (scale, lights, particle emission) and then removes it: back
/// to its pool if it has one, else destroyed. An object fades only once; further EffectFades added
/// to it remove themselves.
/// </summary>
public class EffectFade : MonoBehaviour
{
    public float fadeTime = 1f;

    private float _age;
    private bool _duplicate;
    private Vector3 _normalScale;
    private Light[] _lights;
    private float[] _normalIntensities;

    private void Awake()
    {
        foreach (EffectFade other in GetComponents<EffectFade>())
        {
            if (other != this && !other._duplicate)
            {
                _duplicate = true;
                enabled = false;
                Destroy(this);
                return;
            }
        }
    }

    private void Start()
    {
        if (_duplicate)
        {
            return;
        }

        _normalScale = transform.localScale;
        _lights = GetComponentsInChildren<Light>();
        _normalIntensities = new float[_lights.Length];
        for (int i = 0; i < _lights.Length; i++)
        {
            _normalIntensities[i] = _lights[i].intensity;
        }
        foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>())
        {
            system.Stop();
        }
    }

    private void Update()
    {
        if (_duplicate)
        {
            return;
        }

        _age += Time.deltaTime;
        float fade = fadeTime > 0f ? Mathf.Clamp01(1f - _age / fadeTime) : 0f;

        transform.localScale = _normalScale * fade;
        for (int i = 0; i < _lights.Length; i++)
        {
            if (_lights[i] != null)
            {
                _lights[i].intensity = _normalIntensities[i] * fade;
            }
        }

        if (fade <= 0f)
        {
            Remove();
        }
    }

    private void Remove()
    {
        PooledObject pooled = GetComponent<PooledObject>();
        if (pooled != null)
        {
            // A pooled object comes back at its own size, without this fade.
            transform.localScale = _normalScale;
            for (int i = 0; i < _lights.Length; i++)
            {
                if (_lights[i] != null)
                {
                    _lights[i].intensity = _normalIntensities[i];
                }
            }
            Destroy(this);
            pooled.Decommission();
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
