/*
 * Repeat button: a press sends one increment straight away, and holding it with the pointer still
 * over it sends further increments that come faster and grow larger.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SpinnerButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
	#region Public Variables

	public ISpinnerTarget	target;
	public int				baseInc = 1;
	public float			initialDelay = 0.5f;

	#endregion

	#region Private Variables

	/// <summary>
	/// Both flags must be true for repeats; moving off the button pauses them without resetting the
	/// timer.
	/// </summary>
	private bool	heldDown;
	private bool	pointerOver;
	private float	timer;
	private float	delay;

	#endregion

	#region IPointerDownHandler Interface
	public void OnPointerDown(PointerEventData eventData)
	{
		SoundManager.PlayUI(UISound.BUTTON_CLICK);
		heldDown = true;
		timer = 0;
		delay = initialDelay;
		if (target != null)
		{
			target.Increment(baseInc);
		}
	}
	#endregion

	#region IPointerUpHandler Interface
	public void OnPointerUp(PointerEventData eventData)
	{
		heldDown = false;
	}
	#endregion

	#region IPointerEnterHandler Interface
	public void OnPointerEnter(PointerEventData eventData)
	{
		pointerOver = true;
	}
	#endregion

	#region IPointerExitHandler Interface
	public void OnPointerExit(PointerEventData eventData)
	{
		pointerOver = false;
	}
	#endregion

	#region Unity Events
	private void Update()
	{
		if (target == null)
		{
			return;
		}
		
		if (heldDown && pointerOver)
		{
			// Unscaled time keeps the repeats running while game time is slowed or paused.
			timer += Time.unscaledDeltaTime;
			if (timer > delay)
			{
				timer = 0;
				// Each repeat comes 10% sooner than the last, until the delay is down to 0.001 s,
				// so the step below grows to about 10 × baseInc at most.
				if (delay > 0.001f)
				{
					delay *= 0.9f;
				}
				
				if (delay < 0.01f)
				{
					// For example, at a delay of 0.005 s the step is round(baseInc × 2), which is
					// 2 when baseInc is 1; delays from 0.01 s upward use plain baseInc.
					target.Increment(Mathf.RoundToInt(baseInc * (0.01f / delay)));
				}
				else
				{
					target.Increment(baseInc);
				}
			}
		}
	}
	#endregion
}
