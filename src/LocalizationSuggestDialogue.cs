/*
 * Modal where the player edits one symbol's translation. Setting Symbol shows the English original
 * next to the current localized text in the locale's font, and Submit sends the edit through
 * LocalizationManager and closes. Show switches GameManager to its modal-dialog context and keeps
 * the previous one for CloseComplete to restore.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class LocalizationSuggestDialogue : MonoBehaviour
{
	public TextMeshProUGUI originalText;
	public TMP_InputField translationField;
	public UIButton submit;

	private ModalDialogue _modal;
	public ModalDialogue Modal
	{
		get
		{
			if (_modal == null)
			{
				_modal = GetComponent<ModalDialogue>();
			}
			return _modal;
		}
	}

	private string _symbol;
	public string Symbol
	{
		get { return _symbol; }
		set
		{
			_symbol = value;

			originalText.text = LocalizationManager.GetDefaultText(value);
			var text = LocalizationManager.GetLocalizedText(value);
			if (text == null)
			{
				text = "(No translation found for '" + _symbol + "')";
			}
			translationField.text = text;
			translationField.fontAsset = LocalizationManager.GetLocale().font;
			
			// Re-enabled for each new symbol, after Submit disabled it to block a second send.
			submit.Button.interactable = true;
		}
	}

	private GameManager.GameContext previousContext;
	public void Show()
	{
		if (Manager<GameManager>.Exists)
		{
			previousContext = GameManager.Context;
		}

		MetaUIManager.OpenModal(Modal);

		if (Manager<GameManager>.Exists)
		{
			GameManager.Context = GameManager.GameContext.MODAL_DIALOG;
		}
	}

	public void Submit()
	{
		Debug.Log("Submitting...");
		submit.Button.interactable = false;
		LocalizationManager.SubmitTranslation(LocalizationManager.GetLocale().code, Symbol, translationField.text);

		Close();
	}

	public void Close()
	{
		MetaUIManager.CloseModal(Modal);
	}

	private void CloseComplete()
	{
		if (Manager<GameManager>.Exists)
		{
			GameManager.Context = previousContext;
		}
	}
}
