/*
 * Tells LocalizationManager which symbol the mouse is over, so Alt plus right-click can open a
 * suggestion for it. It also keeps the label's font in step with the locale: English or no locale
 * restores the original font, and other locales use their own.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Detects when the user hovers the mouse over a UI element, and provides a suggestion result back to LocalizationManager.
/// </summary>
public class TranslationDisplayElement : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	private TextMeshProUGUI _textMesh;

	public string symbol;
	private TMP_FontAsset defaultFont;

	private void Awake()
	{
		_textMesh = GetComponent<TextMeshProUGUI>();
		if (_textMesh != null)
		{
			defaultFont = _textMesh.font;

			// Only labels with a TextMeshProUGUI are registered for font updates when the locale
			// changes.
			LocalizationManager.RegisterTranslationDisplay(this);
		}

		SetLocale(LocalizationManager.GetLocale());
	}

	public void SetLocale(Locale locale)
	{
		if (_textMesh != null)
		{
			if (locale == null || locale.code == string.Empty || locale.code == "en-us")
			{
				if (defaultFont != null)
				{
					_textMesh.font = defaultFont;
				}
			}
			else
			{
				_textMesh.font = locale.font;
			}
		}
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		LocalizationManager.SetSuggestionTarget(symbol);
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		// Cleared on exit so Update opens nothing for text no longer hovered.
		LocalizationManager.SetSuggestionTarget(null);
	}
}
