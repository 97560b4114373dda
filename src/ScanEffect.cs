using UnityEngine;

/// <summary>
/// The shell shown round a planet while it is scanned. PlanetInteractable runs the scan and sets
/// Progress, 0 to 1; the shell's materials get it as "_Progress" and its particles emit while the
/// scan runs.
/// </summary>
public class ScanEffect : MonoBehaviour
{
    public const string PROGRESS_PROPERTY = "_Progress";

    private Renderer[] _renderers;
    private ParticleSystem[] _particles;
    private float _progress;

    public float Progress
    {
        get { return _progress; }
        set
        {
            _progress = Mathf.Clamp01(value);
            Apply();
        }
    }

    private void Awake()
    {
        _renderers = GetComponentsInChildren<Renderer>();
        _particles = GetComponentsInChildren<ParticleSystem>();
        Apply();
    }

    private void Apply()
    {
        if (_renderers == null)
        {
            return;
        }

        foreach (Renderer renderer in _renderers)
        {
            if (renderer != null)
            {
                renderer.material.SetFloat(PROGRESS_PROPERTY, _progress);
            }
        }

        bool scanning = _progress < 1f;
        foreach (ParticleSystem system in _particles)
        {
            if (system != null)
            {
                var emission = system.emission;
                emission.enabled = scanning;
            }
        }
    }
}
