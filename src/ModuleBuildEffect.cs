/*
 * Animates a newly placed ship module. It moves to the target grid cell, shrinks the module to
 * zero and plays the build sound, then grows the module back after buildDelay and destroys itself
 * at 2.5 seconds.
 */
using UnityEngine;

public class ModuleBuildEffect : MonoBehaviour
{
    public float buildDelay;
    public ShipGridCell buildTarget;
    public ShipModule moduleInstance;

    private float timer;

    private void Start()
    {
        if (moduleInstance == null)
        {
            enabled = false;
            return;
        }

        transform.position = buildTarget.transform.position;
        moduleInstance.transform.localScale = new Vector3(0f, 0f, 0f);

        SoundManager.PlayUI(UISound.MODULE_BUILD);
    }

    private void Update()
    {
        // Unscaled time keeps the animation running even when the time scale is zero.
        timer += Time.unscaledDeltaTime;
        if (timer > buildDelay)
        {
            // Scale rises by 4 per second, so full size comes 0.25 seconds after buildDelay; e.g.
            // buildDelay 1 and timer 1.1 give 0.4.
            float val = Mathf.Clamp01((timer - buildDelay) * 4f);
            moduleInstance.transform.localScale = new Vector3(val, val, val);
        }

        if (timer > 2.5f)
        {
            Destroy(gameObject);
        }
    }
}
