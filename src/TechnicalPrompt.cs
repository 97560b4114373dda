/*
 * Short status message. ShowPrompt sets the text, activates the object and fades it in; Update
 * counts the duration down in unscaled time and fades the prompt out once it reaches zero.
 */
using TMPro;
using UnityEngine;

public class TechnicalPrompt : MonoBehaviour
{
    public TextMeshProUGUI text;
    CanvasFader fader;

    float timer;

    void Awake()
    {
        fader = GetComponent<CanvasFader>();
    }

    public void ShowPrompt(string message, float duration)
    {
        this.text.text = message;
        timer = duration;
        this.gameObject.SetActive(true);
        fader.Visible = true;
    }

    void Update()
    {
        if(timer > 0)
        {
            // MoveTowards stops at zero instead of going negative; a duration of 0 hides the
            // prompt on the next frame.
            timer = Mathf.MoveTowards(timer, 0, Time.unscaledDeltaTime);
        }

        if(timer <= 0)
        {
            fader.Visible = false;
        }
    }
}
