/*
 * Keeps the open modal dialogues as a stack in which only the top one has focus. OpenModal takes
 * focus from the current top and pushes the new dialogue after showing it. CloseModal accepts only
 * the top, hides it and gives focus back to the one beneath. Alert and ShowConfirmation fill
 * shared dialogue instances and open them through the same stack, and Update drops a top dialogue
 * that has been destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Events;

public class MetaUIManager : Manager<MetaUIManager>
{
    public FeedbackForm feedbackForm;
    public AlertDialogue alertDialogue;
    public ConfirmationDialogue confirmationDialogue;
    public ControllerHelp controllerHelp;

    public KeyValueLocalizationSource generalLocalizations;

    /// <summary>
    /// The top entry is the dialogue that takes input; each entry below it had RemoveFocus called
    /// when something was opened over it.
    /// </summary>
    Stack<ModalDialogue> modalDialogues = new Stack<ModalDialogue>();

    public static ModalDialogue CurrentModalDialogue => Instance.modalDialogues.Count > 0 ? Instance.modalDialogues.Peek() : null;

    public static bool IsOpen(ModalDialogue modalDialogue)
    {
        return Instance.modalDialogues.Contains(modalDialogue);
    }

    public static void OpenModal(ModalDialogue modalDialogue)
    {
        if (modalDialogue == null || modalDialogue.gameObject == null)
        {
            Debug.LogWarning("ModalDialogue was null");
            return;
        }

        // Opening the same dialogue twice is refused, so each dialogue appears at most once in the
        // stack.
        if (Instance.modalDialogues.Contains(modalDialogue))
        {
            Debug.LogWarning("Can't open an already open modal dialogue: " + modalDialogue);
            return;
        }

        if(Instance.modalDialogues.Count > 0)
        {
            Instance.modalDialogues.Peek().RemoveFocus();
        }
        modalDialogue.gameObject.SetActive(true);
        modalDialogue.Show();
        modalDialogue.SetAsFocus();
        // The previous top lost focus above, so among the stacked dialogues only the new top is
        // left interactable.
        modalDialogue.canvasGroup.interactable = true;
        Instance.modalDialogues.Push(modalDialogue);
    }

    public static void TryCloseTop()
    {
        if(Instance.modalDialogues.Count == 0)
        {
            return;
        }

        // Dialogues with allowDismiss false stay open here and need an explicit CloseModal.
        if(Instance.modalDialogues.Peek().allowDismiss)
        {
            CloseModal(Instance.modalDialogues.Peek());
        }
    }

    public static void CloseModal(ModalDialogue modalDialogue)
    {
        if(Instance.modalDialogues.Count < 1)
        {
            Debug.LogWarning("No dialogues to close");
            return;
        }

        // Out-of-order closing is refused; e.g. with an alert above the menu, closing the menu
        // logs a warning and both stay open.
        if(Instance.modalDialogues.Peek() != modalDialogue)
        {
            Debug.LogWarning("Can't close non-top modal dialogue");
            return;
        }

        modalDialogue.Hide();
        modalDialogue.RemoveFocus();
        Instance.modalDialogues.Pop();
        if(Instance.modalDialogues.Count > 0)
        {
            Instance.modalDialogues.Peek().SetAsFocus();
        }
    }

    public static void Alert(string content, string title = "Alert", string contentSymbol = null, string titleSymbol = null)
    {
        // Each call overwrites the texts and translation symbols of the one shared alert dialogue.
        Instance.alertDialogue.content.text = content ;
        Instance.alertDialogue.title.text = title ;
        (Instance.alertDialogue.title.GetComponent<TranslationDisplayElement>()).symbol = titleSymbol;
        (Instance.alertDialogue.content.GetComponent<TranslationDisplayElement>()).symbol = contentSymbol;
        OpenModal(Instance.alertDialogue.Modal);
    }

    public static ConfirmationDialogue ShowConfirmation(string content, string title = "Confirmation")
    {
        Instance.confirmationDialogue.content.text = content;
        Instance.confirmationDialogue.title.text = title;
        // Handlers from a previous confirmation are cleared, so the caller sets onConfirm and
        // onCancel on the returned dialogue after this call.
        Instance.confirmationDialogue.onCancel = null;
        Instance.confirmationDialogue.onConfirm = null;
        OpenModal(Instance.confirmationDialogue.Modal);
        return Instance.confirmationDialogue;
    }

    void Update()
    {
        // A destroyed top dialogue compares equal to null in Unity, so it is popped; only one is
        // removed per frame. Focus goes back to the dialogue that is now on top.
        if(modalDialogues.Count > 0 && modalDialogues.Peek() == null)
        {
            Debug.LogWarning("Top modal is gone, removing");
            modalDialogues.Pop();
            if(modalDialogues.Count > 0 && modalDialogues.Peek() != null)
            {
                modalDialogues.Peek().SetAsFocus();
            }
        }
    }

    public void CloseAlert()
    {
        CloseModal(alertDialogue.Modal);
    }
}
