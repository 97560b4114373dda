/*
 * Edits the text of one log item in a modal panel. Assigning LogItem loads its text into the input
 * field, and Open shows the modal, saves the current game context and switches to the modal dialog
 * context. SaveAndClose writes the field back and Delete removes the item, and both then call
 * Close. CloseComplete hides the panel and restores the saved context.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PlayerNotePanel : MonoBehaviour
{
    public TMP_InputField editField;

    [NonSerialized]
    ModalDialogue modal;

    public ModalDialogue ModalDialogue
    {
        get
        {
            if (modal == null)
            {
                // Fetched on first access and then cached.
                modal = GetComponent<ModalDialogue>();
            }
            return modal;
        }
    }

    [NonSerialized]
    GameManager.GameContext previousContext;

    LogItem _logItem;
    public LogItem LogItem
    {
        get => _logItem;
        set
        {
            _logItem = value;
            // Overwrites any unsaved typing, so assign it before Open.
            editField.text = _logItem.text;
        }
    }

    void Start()
    {
        gameObject.SetActive(false);
    }

    public void Open()
    {
        if (MetaUIManager.IsOpen(modal))
        {
            return;
        }

        MetaUIManager.OpenModal(ModalDialogue);
        previousContext = GameManager.Context;
        GameManager.Context = GameManager.GameContext.MODAL_DIALOG;
        SoundManager.PlayUI(UISound.OPEN_SURVEY, 1f);
        editField.Select();
    }

    public void SaveAndClose()
    {
        LogItem.text = editField.text;
        Close();
    }

    public void Delete()
    {
        LogManager.RemoveLogItem(LogItem.id);
        Close();
    }
    
    public void Close()
    {
        MetaUIManager.CloseModal(ModalDialogue);
        SoundManager.PlayUI(UISound.CLOSE_SURVEY, 1f);
    }

    public void CloseComplete()
    {
        // Close only asks the modal to close, while hiding and the context restore happen here.
        gameObject.SetActive(false);
        GameManager.Context = previousContext;
    }
}
