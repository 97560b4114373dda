/*
 * Modal window that MetaUIManager's stack shows, hides and focuses. Show activates its canvas
 * group, raises the back fader and fires the SHOW animator trigger. Hide lowers the fader and
 * fires HIDE, while CloseComplete deactivates the group, raises onCloseComplete and clears the
 * open flag. Focus is only the group's interactable flag; while focused, Update and OpenComplete
 * make sure a usable control is selected, so keyboard and gamepad navigation has a starting point.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ModalDialogue : MonoBehaviour
{
    public UnityEvent onOpenComplete;
    public UnityEvent onCloseComplete;
    public bool allowDismiss;
    public CanvasFader backFader;
    public CanvasGroup canvasGroup;

    Animator _animator;

    /// <summary>
    /// Set in Show and cleared only in CloseComplete, so IsOpen stays true between Hide and
    /// CloseComplete.
    /// </summary>
    bool _isOpen;

    public Animator Animator
    {
        get
        {
            if (_animator == null)
            {
                _animator = GetComponent<Animator>();
            }
            return _animator;
        }
    }

    public bool IsOpen => _isOpen;

    void Awake()
    {
        // Starts hidden and without focus until MetaUIManager opens it.
        canvasGroup.interactable = false;
        canvasGroup.gameObject.SetActive(false);
    }

    void Update()
    {
        if (!canvasGroup.interactable)
        {
            return;
        }

        // Acts only when nothing active is selected. A directional axis input, or a gamepad as the
        // input type, then selects the first active, interactable Selectable in the group, in
        // hierarchy order.
        if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject == null
            || !UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.activeInHierarchy)
        {
            if (Input.GetAxisRaw("Vertical") != 0 || Input.GetAxisRaw("Horizontal") != 0 || InputController.InputType == InputController.InputDevice.Gamepad)
            {
                var selectables = canvasGroup.GetComponentsInChildren<Selectable>();
                foreach(var selectable in selectables)
                {
                    if(selectable.gameObject.activeInHierarchy && selectable.IsInteractable())
                    {
                        selectable.Select();
                        break;
                    }
                }
            }
        }
    }

    public void SetAsFocus()
    {
        canvasGroup.interactable = true;
    }

    public void RemoveFocus()
    {
        canvasGroup.interactable = false;
    }

    public void Show()
    {
        canvasGroup.gameObject.SetActive(true);
        canvasGroup.alpha = 1;
        if(backFader != null)
        {
            backFader.Visible = true;
        }
        Animator.SetTrigger("SHOW");
        _isOpen = true;
    }

    public void Hide()
    {
        if(backFader != null)
        {
            backFader.Visible = false;
        }
        Animator.SetTrigger("HIDE");
    }

    public void CloseComplete()
    {
        canvasGroup.gameObject.SetActive(false);
        onCloseComplete?.Invoke();
        _isOpen = false;
    }

    public void OpenComplete()
    {
        onOpenComplete.Invoke();
        // After onOpenComplete, with a gamepad, a selection that is missing, inactive, not a
        // UIButton or not interactable is replaced.
        if (InputController.InputType == InputController.InputDevice.Gamepad)
        {
            // This flag ends up true when the current selection is valid; a
            // false value triggers a new selection.
            bool selectionValid = true;
            if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject == null)
            {
                selectionValid = false;
            }
            else
            {
                if (!UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.activeInHierarchy)
                {
                    selectionValid = false;
                }
                var currentButton = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.GetComponent<UIButton>();
                if (currentButton == null || currentButton.Button == null || !currentButton.Button.interactable)
                {
                    selectionValid = false;
                }
            }
            if (!selectionValid)
            {
                UIButton bestSelection = null;
                var buttons = GetComponentsInChildren<UIButton>();
                foreach (var button in buttons)
                {
                    if (!button.gameObject.activeInHierarchy)
                    {
                        continue;
                    }
                    if (!button.Button.interactable)
                    {
                        continue;
                    }

                    // The first usable button wins unless a later one has AttractMode while the
                    // current pick lacks it; e.g. buttons A, B (attract), C (attract) give B.
                    if (bestSelection == null)
                    {
                        bestSelection = button;
                    }
                    else if (button.AttractMode && !bestSelection.AttractMode)
                    {
                        bestSelection = button;
                    }
                }
                if(bestSelection != null)
                {
                    Debug.Log("Setting selection to " + bestSelection);
                    UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(bestSelection.gameObject);
                }
            }
        }
    }
}
