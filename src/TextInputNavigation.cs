/*
 * Lets the player leave a focused TMP input field with the Vertical and Horizontal axes, moving
 * selection to the field's navigation neighbours.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class TextInputNavigation : MonoBehaviour
{
	#region Public Variables

	public float		minSelectTime	= 0.25f;

	#endregion

	#region Private Variables

	private TMP_InputField	_input;
	private float			timer;

	#endregion

	#region Public Properties

	private TMP_InputField InputField
	{
		get
		{
			if (_input == null)
			{
				_input = GetComponent<TMP_InputField>();
			}
			return _input;
		}
	}
	#endregion

	#region Unity Events

	private void Update()
	{
		if (EventSystem.current.currentSelectedGameObject == gameObject)
		{
			timer += Time.unscaledDeltaTime;
			// The field must stay selected for longer than minSelectTime before the axes move the
			// selection away.
			if (timer > minSelectTime)
			{
				// The stronger axis decides the direction; for example, vertical 0.5 against
				// horizontal 0.3 moves up, and values within ±0.1 do nothing.
				if (Mathf.Abs(Input.GetAxis("Vertical")) > Mathf.Abs(Input.GetAxis("Horizontal")))
				{
					if (Input.GetAxis("Vertical") > 0.1f && InputField.FindSelectableOnUp() != null)
					{
						InputField.FindSelectableOnUp().Select();
					}
					if (Input.GetAxis("Vertical") < -0.1f && InputField.FindSelectableOnDown() != null)
					{
						InputField.FindSelectableOnDown().Select();
					}
				}
				else
				{
					if (Input.GetAxis("Horizontal") > 0.1f && InputField.FindSelectableOnRight() != null)
					{
						InputField.FindSelectableOnRight().Select();
					}
					if (Input.GetAxis("Horizontal") < -0.1f && InputField.FindSelectableOnLeft() != null)
					{
						InputField.FindSelectableOnLeft().Select();
					}
				}
			}
		}
		else
		{
			// The timer resets whenever this object is not selected, so every new selection waits
			// again.
			timer = 0;
		}
	}
	#endregion
}
