/*
 * Fills an image to show value as a fraction of maxValue and moves the fill toward it over time.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class StatusBar : MonoBehaviour
{
	#region Public Variables

	public Image fill;
	public float value;
	public float maxValue;

	#endregion

	#region Public Properties

	public Color Color
	{
		get { return fill.color; }
		set { fill.color = value; }
	}
	#endregion

	#region Unity Events

	private void Update()
	{
		float target = 0;
		if (maxValue > 0)
		{
			// For example, 30 of 120 gives a target of 0.25; a maxValue of 0 or less gives 0.
			target = value / maxValue;
		}
		// The fill moves at most 1 per second of scaled time, so going from empty to full takes at
		// least one second.
		fill.fillAmount = Mathf.MoveTowards(fill.fillAmount, target, Time.deltaTime);
	}
	#endregion
}
