/*
 * Displays one log item's text and image in a panel. Assigning LogData fills the widgets and shows
 * the panel, while assigning null hides it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MissionDetails : MonoBehaviour
{
    public TextMeshProUGUI details;
    public Image image;

    LogItem _logData;

    public LogItem LogData
    {
        get { return _logData; }
        set
        {
            _logData = value;
            if (_logData != null)
            {
                details.text = _logData.text;
                image.sprite = AssetManager.GetSprite(_logData.imagePath);
                // The image object is hidden whenever AssetManager returns no sprite for the
                // item's image path.
                if (image.sprite == null)
                {
                    image.gameObject.SetActive(false);
                }
                else
                {
                    image.gameObject.SetActive(true);
                }
                gameObject.SetActive(true);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }
}
