/*
 * Yes/no dialogue. Cancel and Confirm each run their optional callback, then close the
 * ModalDialogue on the same object through MetaUIManager.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class ConfirmationDialogue : MonoBehaviour
{
    public TextMeshProUGUI title;
    public TextMeshProUGUI content;

    /// <summary>
    /// Either callback may be null. A callback runs before CloseModal, so it runs while the
    /// dialogue is still open.
    /// </summary>
    public UnityAction onCancel;
    public UnityAction onConfirm;

    private ModalDialogue modal;

    public ModalDialogue Modal
    {
        get
        {
            if (modal == null)
            {
                modal = GetComponent<ModalDialogue>();
            }

            return modal;
        }
    }

    public void Cancel()
    {
        if (onCancel != null)
        {
            onCancel();
        }

        MetaUIManager.CloseModal(Modal);
    }

    public void Confirm()
    {
        if (onConfirm != null)
        {
            onConfirm();
        }

        MetaUIManager.CloseModal(Modal);
    }
}
