/*
 * A switchable panel that plays SHOW and HIDE animator triggers and keeps its navigation button
 * non-interactive while open, so the button for the current panel cannot be pressed again.
 * CloseComplete deactivates the object once hiding is done.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PanelArea : MonoBehaviour
{
    public UIButton navButton;
    public string _title;
    Animator _animator;

    public virtual string Title { get { return _title; } }
    bool _isOpen;
    public bool IsOpen { get { return _isOpen; } }

    Animator Animator
    {
        get
        {
            // The Animator is looked up on first use and then cached.
            if (_animator == null) _animator = GetComponent<Animator>();
            return _animator;
        }
    }

    public virtual void Open()
    {
        if (!gameObject.activeSelf) gameObject.SetActive(true);
        Animator.SetTrigger("SHOW");
        navButton.Button.interactable = false;

        SoundManager.PlayUI(UISound.PANEL_OPEN, 1f);
        _isOpen = true;
    }

    public virtual void Close()
    {
        Animator.SetTrigger("HIDE");
        navButton.Button.interactable = true;
        _isOpen = false;
    }

    public void CloseComplete()
    {
        gameObject.SetActive(false);
    }

    public virtual void OpenComplete()
    {
        navButton.Button.interactable = false;
    }
}
