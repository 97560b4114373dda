/*
 * Holds an alert's title and content text and exposes the ModalDialogue on the same object, which
 * is looked up on first access and then cached.
 */
using TMPro;
using UnityEngine;

public class AlertDialogue : MonoBehaviour
{
    public TextMeshProUGUI title;
    public TextMeshProUGUI content;

    private ModalDialogue _modal;

    public ModalDialogue Modal
    {
        get
        {
            if (_modal == null)
            {
                _modal = GetComponent<ModalDialogue>();
            }

            return _modal;
        }
    }
}
