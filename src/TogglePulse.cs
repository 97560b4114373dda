/*
 * Makes an image pulse while its parent toggle is on.
 */
using UnityEngine;
using UnityEngine.UI;

public class TogglePulse : MonoBehaviour
{
	#region Private Variables

	private Image image;
	private Toggle toggle;

	#endregion

	#region Unity Events

	void Start()
	{
		toggle = GetComponentInParent<Toggle>();
		image = GetComponent<Image>();
	}

	void Update()
	{
		if (toggle.isOn)
		{
			// PingPong at 1.5× speed takes alpha from clear to white and back about every 1.33 s
			// of unscaled time.
			image.color = Color.Lerp(Color.clear, Color.white, Mathf.PingPong(Time.unscaledTime * 1.5f, 1));
		}
		else
		{
			image.color = Color.clear;
		}
	}
	#endregion
}
