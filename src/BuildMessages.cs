using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// The shipyard's message line: build errors (in the error colour, with the error sound), hints and
/// tips. Each message stays for its duration in real time (the station pauses the game), and a new
/// one replaces it.
/// </summary>
public class BuildMessages : MonoBehaviour
{
    public TextMeshProUGUI text;
    public Color messageColor = Color.white;
    public Color errorColor = new Color(1f, 0.3f, 0.3f, 1f);
    [Tooltip("Localization symbols of the shipyard tips; ShowRandomTip picks one")]
    public List<string> tipSymbols = new List<string>();
    [Tooltip("Seconds a tip stays up")]
    public float tipDuration = 8f;

    private float timer;

    public void ShowError(string message, float duration)
    {
        Show(message, null, errorColor, duration);
        SoundManager.PlayUI(UISound.ERROR);
    }

    /// <summary>
    /// The symbol is the message's localization symbol, for translation suggestions.
    /// </summary>
    public void ShowMessage(string message, string symbol, float duration)
    {
        Show(message, symbol, messageColor, duration);
    }

    /// <summary>
    /// Shows one of the tips at random; without tips, nothing changes.
    /// </summary>
    public void ShowRandomTip()
    {
        if (tipSymbols.Count == 0)
        {
            return;
        }

        string symbol = tipSymbols[Random.Range(0, tipSymbols.Count)];
        string tip = LocalizationManager.GetLocalizedText(symbol, true);
        if (string.IsNullOrEmpty(tip))
        {
            return;
        }
        Show(tip, symbol, messageColor, tipDuration);
    }

    void Update()
    {
        if (timer > 0)
        {
            timer = Mathf.MoveTowards(timer, 0, Time.unscaledDeltaTime);
            if (timer <= 0)
            {
                text.text = string.Empty;
            }
        }
    }

    private void Show(string message, string symbol, Color color, float duration)
    {
        text.text = message;
        text.color = color;
        timer = duration;

        TranslationDisplayElement suggestion = text.GetComponent<TranslationDisplayElement>();
        if (suggestion != null)
        {
            suggestion.symbol = symbol;
        }
    }
}
