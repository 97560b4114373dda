/*
 * Base for the ship info panels. Opening and closing work as in PanelArea, and opening also clears
 * the navigation button's attract mode. Subclasses extend Open and may override Title.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ShipAreaPanel : MonoBehaviour
{
    public string title;
    public UIButton navButton;
    Animator _animator;

    public virtual string Title { get { return title; } }
    bool _isOpen;
    public bool IsOpen { get { return _isOpen; } }

    Animator Animator
    {
        get
        {
            if (_animator == null) _animator = GetComponent<Animator>();
            return _animator;
        }
    }

    public virtual void Open()
    {
        if (!gameObject.activeSelf) gameObject.SetActive(true);
        Animator.SetTrigger("SHOW");
        // Attract mode is switched off when the panel opens, and Close does not restore it.
        navButton.AttractMode = false;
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
        // Reasserts the disabled navigation button once opening finishes.
        navButton.Button.interactable = false;
    }
}
