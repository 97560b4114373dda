/*
 * Full-screen colour overlay. SetColor either applies a colour at once or starts a fade from the
 * current colour. Update advances that fade with unscaled time, so it runs while the game is
 * paused, and deactivates the object whenever the colour is fully transparent.
 */
using UnityEngine;
using UnityEngine.UI;

public class MaskCanvas : MonoBehaviour
{

    public Image image;

    float duration;
    float timer;
    Color currentColor;
    Color targetColor;

    void Start()
    {
        image.color = Color.clear;
        gameObject.SetActive(false);
    }

    void Update()
    {
        if(timer < duration)
        {
            timer += Time.unscaledDeltaTime;
            // timer / duration runs from 0 to 1; e.g. duration 2 and timer 0.5 give a quarter of
            // the way.
            image.color = Color.Lerp(currentColor, targetColor, timer / duration);
        }

        if(image.color.a == 0)
        {
            gameObject.SetActive(false);
        }
    }

    public void SetColor(Color color, float duration)
    {
        gameObject.SetActive(true);
        if (duration == 0)
        {
            image.color = color;
            currentColor = color;
            targetColor = color;
            this.duration = 0;
        }
        else
        {
            currentColor = image.color;
            targetColor = color;
            timer = 0;
            this.duration = duration;
        }
    }
}
