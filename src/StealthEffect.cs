/*
 * Fades a ship between its normal visual and a cloaked visual, over five seconds each way. While
 * Cloaked is true, cloakLevel rises by 0.2 per second: the cloaked visual appears at once, the
 * normal visual is hidden past the halfway mark, and the tint darkens from white toward 0.65 grey.
 * When uncloaking, the level falls back and the normal visual returns only when it reaches zero.
 */
using UnityEngine;

public class StealthEffect : MonoBehaviour
{
    public GameObject visual;
    public GameObject cloakedVisual;
    public Material cloakMaterial;
    private float cloakLevel;
    private bool _cloaked;

    public bool Cloaked
    {
        get
        {
            return _cloaked;
        }
        set
        {
            if (_cloaked != value)
            {
                _cloaked = value;
            }
        }
    }

    private Color cloakColor = Color.white;

    private void Awake()
    {
        if (cloakedVisual == null)
        {
            Debug.LogWarning("Cloaked visual unassigned");
            enabled = false;
            return;
        }

        cloakedVisual.SetActive(false);
        // Renderer.material gives this renderer its own material instance, so the tint does not
        // reach other objects that share the asset.
        cloakMaterial = cloakedVisual.GetComponent<Renderer>().material;
    }

    private void Update()
    {
        if (_cloaked)
        {
            if (cloakLevel <= 0f)
            {
                cloakedVisual.SetActive(true);
                cloakLevel = 0f;
            }

            // The normal visual stays on for the first half of the fade, about 2.5 seconds, then
            // is hidden.
            if (cloakLevel > 0.5f)
            {
                visual.SetActive(false);
            }

            if (cloakLevel < 1f)
            {
                cloakLevel += Time.deltaTime * 0.2f;
                if (cloakLevel > 1f) { cloakLevel = 1f; }

                // E.g. at cloakLevel 0.5 each colour channel is 0.825; alpha stays 1, since only
                // r, g and b change.
                float alpha = Mathf.Lerp(1f, 0.65f, cloakLevel);
                cloakColor.r = alpha;
                cloakColor.g = alpha;
                cloakColor.b = alpha;
                cloakMaterial.SetColor("_Tint", cloakColor);
            }
        }
        else
        {
            if (cloakLevel <= 0f)
            {
                visual.SetActive(true);
                cloakLevel = 0f;
            }

            if (cloakLevel > 0f)
            {
                cloakLevel -= Time.deltaTime * 0.2f;
                if (cloakLevel < 0f) { cloakLevel = 0f; }

                float alpha = Mathf.Lerp(1f, 0.65f, cloakLevel);
                cloakColor.r = alpha;
                cloakColor.g = alpha;
                cloakColor.b = alpha;
                cloakMaterial.SetColor("_Tint", cloakColor);
            }

            // When uncloaking, the cloaked visual stays shown until the fade ends, when the normal
            // visual is back.
            if (cloakLevel <= 0f)
            {
                cloakedVisual.SetActive(false);
            }
            else
            {
                cloakedVisual.SetActive(true);
            }
        }
    }
}
