/*
 * Shows the localized game date label and time in the HUD, refreshed on every 60th frame.
 */
using UnityEngine;
using TMPro;

public class Stardate : MonoBehaviour
{
    TextMeshProUGUI text;

    void Awake()
    {
        text = GetComponent<TextMeshProUGUI>();
    }

    void Update()
    {
        if(Time.frameCount % 60 == 0)
        {
            var d = GameManager.GetGameDate();
            // Seconds are dropped and minutes rounded down to a quarter hour; e.g. 14:37:50 shows
            // as 14:30.
            var rounded = new System.DateTime(d.Year, d.Month, d.Day, d.Hour, d.Minute, 0).AddMinutes(-(d.Minute % 15));
            text.text = $"{LocalizationManager.GetLocalizedText("GENERAL.HUD.DATE", true)}: <mspace=2.25em>{rounded.ToString("yyyy.MM.dd HH:mm")}</mspace>";
        }
    }

}
