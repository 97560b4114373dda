/*
 * Shows and hides a station panel through Animator triggers, disabling its nav button while open
 * and tracking the open state; CloseComplete deactivates the object, so Open reactivates it first.
 */
using UnityEngine;

public class StationScreen : MonoBehaviour
{
    [Tooltip("The display name of this station area")]
    public string areaName;
    public UIButton navButton;

    private Animator animator;
    private bool _isOpen;

    public bool IsOpen => _isOpen;

	void Awake ()
	{
	    // Open and Close require an Animator on this same object.
	    animator = GetComponent<Animator>();
	}

	public virtual void Open()
	{
        // CloseComplete may have left the object inactive, so it is reactivated before the SHOW
        // trigger is set.
        if(!gameObject.activeSelf) gameObject.SetActive(true);
        animator.SetTrigger("SHOW");
        navButton.AttractMode = false;
		navButton.Button.interactable = false;
	    SoundManager.PlayUI(UISound.PANEL_OPEN, 1f);
	    _isOpen = true;
	}

    public virtual void Close()
    {
        animator.SetTrigger("HIDE");
        // The button becomes usable again at once, but AttractMode stays off.
        navButton.Button.interactable = true;
        _isOpen = false;

    }

    public void CloseComplete()
    {
        gameObject.SetActive(false);
    }

    public void OpenComplete()
    {
    }
}
