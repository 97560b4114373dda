/*
 * Fades a CanvasGroup toward peakAlpha or zero each frame according to Visible. It uses unscaled
 * time, so fades ignore Time.timeScale. Setting Visible to true reactivates the object so Update
 * runs, and a finished fade-out deactivates it when disableOnFade is set.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class CanvasFader : MonoBehaviour
{
    private CanvasGroup canvasGroup;
    private float currentAlpha;
    private bool _visible;

    /// <summary>
    /// Alpha moves by 1/transitionTime per second, so with 0.5 and peakAlpha 0.8 a fade-in takes
    /// 0.4 seconds.
    /// </summary>
    public float transitionTime = 1f;
    public float peakAlpha = 1f;
    public bool startVisible = true;
    public bool disableOnFade = true;

    public bool Visible
    {
        get
        {
            return _visible;
        }
        set
        {
            // Only activation happens here; the alpha catches up in later Update calls.
            _visible = value;
            if (_visible)
            {
                gameObject.SetActive(true);
            }
        }
    }

    public float Alpha
    {
        get
        {
            return currentAlpha;
        }
        set
        {
            currentAlpha = value;
            canvasGroup.alpha = value;
        }
    }

    private void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();
        if (canvasGroup == null)
        {
            Debug.Log(this + " requires CanvasGroup");
            enabled = false;
        }

        if (transitionTime <= 0f)
        {
            // We're not actually going to hide or show instantly, but close enough :)
            transitionTime = 0.001f;
        }

        if (startVisible)
        {
            _visible = true;
            gameObject.SetActive(true);
            canvasGroup.alpha = peakAlpha;
            currentAlpha = peakAlpha;
        }
        else if (!_visible)
        {
            // Reached only while _visible is false; setting Visible to true activates the object
            // and runs Awake with _visible already true, which leaves the alpha unchanged.
            canvasGroup.alpha = 0f;
            currentAlpha = 0f;
        }
    }

    private void Update()
    {
        if (Visible)
        {
            if (currentAlpha < peakAlpha)
            {
                currentAlpha += 1f / transitionTime * Time.unscaledDeltaTime;
            }
            else
            {
                currentAlpha = peakAlpha;
            }
        }
        else
        {
            if (currentAlpha > 0f)
            {
                currentAlpha -= 1f / transitionTime * Time.unscaledDeltaTime;
            }
            else
            {
                currentAlpha = 0f;
                if (disableOnFade)
                {
                    gameObject.SetActive(false);
                }
            }
        }

        // Trims the overshoot of the last step, e.g. 0.95 plus a 0.1 step becomes 1 when peakAlpha
        // is 1.
        currentAlpha = Mathf.Clamp(currentAlpha, 0f, peakAlpha);

        canvasGroup.alpha = currentAlpha;
    }
}
