/*
 * Reveals text one character at a time on a UI Text or a TextMeshProUGUI on the same GameObject.
 * Assigning Text clears what is shown and restarts the reveal, and Update rebuilds the coloured
 * string every frame.
 */
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Teletype : MonoBehaviour
{
	#region Public Variables

	public float charactersPerSecond = 60;
	public Color caretColor;

	#endregion

	#region Private Variables

	private string			_content;
	private Text			text;
	private TextMeshProUGUI tmpText;
	private Color			normalColor;
	private float			timer;

	#endregion

	#region Public Properties

	public string Text
	{
		get { return _content; }
		set
		{
			// The new content starts fully hidden, and timer counts the seconds since it was
			// assigned.
			_content = value;
			if (text != null)
			{
				text.text = string.Empty;
			}

			if (tmpText != null)
			{
				tmpText.text = string.Empty;
			}
			timer = 0;
		}
	}
	#endregion

	#region Unity Events
	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		// A UI Text is used if present; otherwise a TextMeshProUGUI is required. Its colour at
		// Awake becomes the colour for revealed text.
		text = GetComponent<Text>();
		if (text != null) {
			text.supportRichText = true;
			normalColor = text.color;
		} else {
			tmpText = GetComponent<TextMeshProUGUI>();
			normalColor = tmpText.color;
			tmpText.richText = true;
		}
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
		// The inspector rate is overwritten every frame by the Dialogue System's subtitle speed.
		charactersPerSecond = DialogueManager.DisplaySettings.subtitleSettings.subtitleCharsPerSecond;

		if (!string.IsNullOrEmpty(_content)) {
			timer += Time.unscaledDeltaTime;
			// At 60 characters per second, 0.5 s of unscaled time shows 30 characters.
			int visibleCharacters = (int)(timer * charactersPerSecond);

			string lhs = _content;
			if (visibleCharacters < _content.Length)
			{
				// Once every character is visible, the content is shown as is, with no colour tag.
				lhs = "<color=#" +ColorUtility.ToHtmlStringRGBA(normalColor) +">" +_content.Substring(0, visibleCharacters) + "</color>";
			}
			string caret = string.Empty;
			// With 10 characters and 8 visible, the caret is character 8 and the rest is 9 onward;
			// at 9 visible the caret is character 9 and there is no rest.
			if (visibleCharacters < _content.Length) {
				caret = "<color=#" +ColorUtility.ToHtmlStringRGBA(caretColor)  +">" + _content.Substring(visibleCharacters, 1) + "</color>";
			}
			string rhs = string.Empty;
			if (visibleCharacters + 1 < _content.Length) {
				// Characters not yet reached are still laid out, but drawn almost fully
				// transparent.
				rhs = "<color=#00000001>" + _content.Substring(visibleCharacters+1) + "</color>";
			}

			if (text != null)
			{
				text.text = lhs + caret + rhs;
			}

			if (tmpText != null)
			{
				tmpText.text = lhs + caret + rhs;
			}
		}
	}
	#endregion
}
