/*
 * Scales a Light's intensity by an animation curve over time, relative to the intensity it had at
 * Start, and Recommission restarts the fade for a reused pooled instance.
 */
using UnityEngine;

public class LightFader : MonoBehaviour, IPoolableComponent
{
    public float duration;

    public AnimationCurve curve;

    private float normalIntensity;
    private float timer;
    private Light _light;

    private void Start()
    {
        _light = GetComponent<Light>();
        normalIntensity = _light.intensity;
    }

    private void Update()
    {
        timer += Time.deltaTime;

        float val = 1f;
        // With zero or negative duration the curve is skipped and the light stays at its full base
        // intensity.
        if (duration > 0)
        {
            val = curve.Evaluate(timer / duration);
        }

        _light.intensity = val * normalIntensity;
    }

    public void Recommission()
    {
        timer = 0f;
        // _light is only set in Start, so a call that comes before it skips restoring the
        // intensity.
        if (_light != null)
        {
            _light.intensity = normalIntensity;
        }
    }
}
