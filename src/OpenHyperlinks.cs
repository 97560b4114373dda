/*
 * Opens the link under a click on the TextMeshPro text on the same object, passing the clicked
 * link's ID to Application.OpenURL as the address.
 */
using UnityEngine;
using TMPro;

[RequireComponent(typeof(TextMeshProUGUI))]
public class OpenHyperlinks : MonoBehaviour, UnityEngine.EventSystems.IPointerClickHandler
{
    TextMeshProUGUI text;

    void Awake()
    {
        text = GetComponent<TextMeshProUGUI>();
    }

    public void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
    {
        Debug.Log("Clicked");
        var linkId = TMP_TextUtilities.FindIntersectingLink(text, Input.mousePosition, null); 
        // -1 means no link lies under the pointer; the null camera argument fits a screen-space
        // overlay canvas.
        if(linkId != -1)
        {
            var info = text.textInfo.linkInfo[linkId];
            Debug.Log("Trying to open " + info.GetLinkID());
            Application.OpenURL(info.GetLinkID());
        }
    }
}
