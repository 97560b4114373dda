/*
 * Plays the recycle animation for a module. After startDelay it plays the sound and the child
 * particle systems once, after a further removeDelay it shrinks the module to nothing over 0.25
 * seconds, and 3 seconds after startDelay it returns the module to Shipbuilder and destroys
 * itself.
 */
using UnityEngine;

public class ModuleRecycleEffect : MonoBehaviour
{
    public float removeDelay;
    [System.NonSerialized]
    public float startDelay;
    [System.NonSerialized]
    public ShipModule moduleInstance;

    private float timer;
    private bool started;

    private void Start()
    {
        if (moduleInstance == null)
        {
            enabled = false;
            return;
        }

        transform.position = moduleInstance.transform.position;
    }

    private void Update()
    {
        timer += Time.unscaledDeltaTime;

        // The started flag makes the sound and particles fire only once.
        if (timer >= startDelay && !started)
        {
            SoundManager.PlayUI(UISound.MODULE_RECYCLE);

            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
            {
                ps.Play();
            }

            started = true;
        }

        if (timer > removeDelay + startDelay)
        {
            float val = Mathf.Clamp01((timer - (removeDelay + startDelay)) * 4f);
            moduleInstance.transform.localScale = new Vector3(1f - val, 1f - val, 1f - val);
        }

        if (timer > 3f + startDelay)
        {
            Shipbuilder.ReturnModuleInstance(moduleInstance);
            Destroy(gameObject);
        }
    }
}
