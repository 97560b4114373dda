/*
 * Shows the text of one hover source at a time and refreshes it while that source stays current.
 */
using TMPro;
using UnityEngine;

public class TooltipDisplay : MonoBehaviour
{
	#region Public Variables
	public TextMeshProUGUI textmesh;
	public float updateFreq = 0.5f;
	#endregion

	#region Private Variables

	private ITooltipSource	_current;
	private CanvasFader		_fader;
	private float			timer;

	#endregion

	#region Public Properties
	public ITooltipSource Current
	{
		get { return _current; }
		set
		{
			// Only a change of source moves the tooltip to the mouse position and fades it in;
			// setting null fades it out.
			if (_current != value)
			{
				_current = value;
				if (_current != null)
				{
					Fader.Visible = true;
					textmesh.text = _current.Text;
					transform.position = Input.mousePosition;
				}
				else
				{
					Fader.Visible = false;
				}
			}
		}
	}

	private CanvasFader Fader
	{
		get
		{
			if (_fader == null)
			{
				_fader = GetComponent<CanvasFader>();
			}
			return _fader;
		}
	}
	#endregion

	#region Unity Events

	private void Update()
	{
		if (_current != null)
		{
			timer += Time.unscaledDeltaTime;
			// The text is re-read every updateFreq seconds, so changing values such as status bar
			// numbers stay up to date.
			if (timer >= updateFreq)
			{
				textmesh.text = _current.Text;
				timer = 0;
			}
		}
	}
	#endregion
}
