/*
 * Switches a TextMeshPro label between translated text and fonts and its original text and font,
 * both captured the first time TextMesh is read.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// Component for TextMeshPro UI elements that allow them to be localized.
/// Enables hover for suggested translations.
/// </summary>
public class TextMeshLocalizer : MonoBehaviour
{
	private TextMeshProUGUI _text;
	public TextMeshProUGUI TextMesh
	{
		get
		{
			// The defaults are whatever the label shows at this first access, so text set on it
			// earlier becomes the fallback.
			if (_text == null)
			{
				_text = GetComponent<TextMeshProUGUI>();
				defaultText = _text.text;
				_defaultFont = _text.font;
			}
			return _text;
		}
	}

	public string localizeId;
	private string defaultText;
	private TMP_FontAsset _defaultFont;

	private TranslationDisplayElement _suggestion;
	public TranslationDisplayElement Suggestion
	{
		get
		{
			if (_suggestion == null)
			{
				_suggestion = GetComponent<TranslationDisplayElement>();
			}
			if (_suggestion == null)
			{
				// Added when missing, so every localized label can report its symbol on hover.
				_suggestion = gameObject.AddComponent<TranslationDisplayElement>();
			}
			return _suggestion;
		}
	}

	public void SetTranslated(string translation)
	{
		if (translation == null)
		{
			TextMesh.text = defaultText;
		}
		else
		{
			TextMesh.text = translation;
		}
	}

	public void SetFont(TMP_FontAsset font)
	{
		if (font == null)
		{
			if (_defaultFont != null)
			{
				TextMesh.font = _defaultFont;
			}
		}
		else
		{
			TextMesh.font = font;
		}
	}
}
