/*
 * Runs conversations in a modal panel, replacing line and menu text with localized strings when
 * the locale is not the default and appending spoken lines and chosen replies to the current
 * interaction log. Open saves the current game context and switches to MODAL_DIALOG. CloseComplete
 * restores that saved context, so it should run only after Open. Close does not hide anything
 * itself: it hands off to ConversationManager, while ClosePlanel and CloseComplete fade out the
 * backdrop and deactivate the panel. The continue button is shown non-interactive on Open and
 * becomes clickable only when ShowContinueButton runs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using PixelCrushers.DialogueSystem;

using System;

using TMPro;

public class DialoguePanel : AbstractDialogueUI
{
	public TextMeshProUGUI dialogueTitle;
	public UnityUIRoot uiRoot;

	public DialogueUIControls uiControls;

	public CanvasFader backFader;

	public AudioClip openSound;
	public AudioClip continueSound;
	public AudioClip closeSound;

	public RectTransform resourceContainer;

	public override AbstractUIAlertControls Alert
	{
		get
		{
			return alertControls;
		}
	}

	public override AbstractDialogueUIControls Dialogue
	{
		get
		{
			return uiControls;
		}
	}

	public override AbstractUIQTEControls QTEs
	{
		get
		{
			return null;
		}
	}

	public override AbstractUIRoot UIRoot
	{
		get
		{
			return uiRoot;
		}
	}

	/// <summary>
	/// Returned by the Alert property. QTEs returns null, so this UI has no quick-time-event
	/// controls.
	/// </summary>
	public AlertControls alertControls = new AlertControls();

	private GameManager.GameContext previousContext;
	private ModalDialogue modal;

	/// <summary>
	/// Looks up the ModalDialogue component on first access and caches it in modal.
	/// </summary>
	public ModalDialogue ModalDialogue
	{
		get
		{
			if (modal == null)
			{
				modal = GetComponent<ModalDialogue>();
			}
			return modal;
		}
	}

	public override void OnContinue()
	{
		// Clears interaction resources before the base class advances to the next line.
		InteractionManager.ClearResources();

		base.OnContinue();
	}

	public override void OnClick(object data)
	{
		base.OnClick(data);

		// The cast assumes the clicked data is always a Response.
		Response response = (Response)data;

		string text = response.formattedText.text;

		if (InteractionManager.CurrentLog != null)
		{
			InteractionManager.CurrentLog.text = InteractionManager.CurrentLog.text + 
				"\n<i>Commander " + Manager<Player>.Instance.playerName + "'s Response: " + text + "</i>\n\n";
		}

		InteractionManager.ClearResources();
	}
	public override void Open()
	{
		// Returns early if already open, so previousContext is not overwritten with MODAL_DIALOG.
		if (MetaUIManager.IsOpen(modal)) return;

		base.Open();
		MetaUIManager.OpenModal(ModalDialogue);

		// Saved here so that CloseComplete can put it back.
		previousContext = GameManager.Context;
		GameManager.Context = GameManager.GameContext.MODAL_DIALOG;

		SoundManager.PlayUI(UISound.OPEN_SURVEY, 1f);

		backFader.Visible = true;

		// Starts hidden and unclickable. ShowContinueButton and HideContinueButton toggle its
		// interactable state.
		uiControls.npcSubtitles.continueButton.GetComponent<CanvasFader>().Alpha = 0;
		uiControls.npcSubtitles.continueButton.GetComponent<CanvasGroup>().interactable = false;
	}

	public override void Close()
	{
		ConversationManager.ConversationComplete();
	}

	public void ClosePlanel()
	{
		MetaUIManager.CloseModal(ModalDialogue);

		SoundManager.PlayUI(UISound.CLOSE_SURVEY, 1f);

		backFader.Visible = false;
	}

	public void CloseComplete()
	{
		gameObject.SetActive(false);

		// Restores the context that Open saved.
		GameManager.Context = previousContext;
	}

	public override void ShowSubtitle(Subtitle subtitle)
	{
		string conversationTitle = DialogueManager.MasterDatabase.GetConversation(subtitle.dialogueEntry.conversationID).Title;

		// The lookup key combines the conversation title, default text, entry id and the
		// "DIALOGUE" category.
		string symbol = Manager<LocalizationManager>.Instance.dialogueLocalization.Symbol(conversationTitle, subtitle.dialogueEntry.DefaultDialogueText, subtitle.dialogueEntry.id, "DIALOGUE");

		if (!LocalizationManager.IsDefaultLocale)
		{
			// The localized text is written into the entry before base.ShowSubtitle, so the
			// translation is what gets displayed.
			var text = LocalizationManager.GetLocalizedText(symbol, true);

			subtitle.dialogueEntry.DialogueText = text;
		}

		base.ShowSubtitle(subtitle);

		// Hands the key to the teletype's translation element.
		uiControls.npcSubtitles.teletype.GetComponent<TranslationDisplayElement>().symbol = symbol;

		if (InteractionManager.CurrentLog != null)
		{
			var text = subtitle.formattedText.text.Trim();

			if(subtitle.GetSpeakerPortrait() != null)
			{
				InteractionManager.CurrentLog.imagePath = "Images/Portraits/" + subtitle.GetSpeakerPortrait().name;
			}

			// Skips empty and one-character lines: "" or "." are not logged, "Hi" is.
			if (text.Length > 1)
			{
				InteractionManager.CurrentLog.text = InteractionManager.CurrentLog.text + 
					subtitle.speakerInfo.Name + ":\n" + text + "\n";
			}
		}
	}

	public override void ShowResponses(Subtitle subtitle, Response[] responses, float timeout)
	{
		if (!LocalizationManager.IsDefaultLocale)
		{
			for (int i = 0; i < responses.Length; i++)
			{
				Response response = responses[i];

				string conversationTitle = DialogueManager.MasterDatabase.GetConversation(subtitle.dialogueEntry.conversationID).Title;

				// Menu entries use the "MENU" category. When no localized text is found (null),
				// the original text is kept.
				string symbol = Manager<LocalizationManager>.Instance.dialogueLocalization.Symbol(conversationTitle, response.destinationEntry.MenuText, response.destinationEntry.id, "MENU");

				var text = LocalizationManager.GetLocalizedText(symbol, true);

				if (text != null)
				{
					response.destinationEntry.DialogueText = text;
				}
			}
		}
		
		base.ShowResponses(subtitle, responses, timeout);
	}

	public override void ShowContinueButton(Subtitle subtitle)
	{
		base.ShowContinueButton(subtitle);

		uiControls.npcSubtitles.continueButton.GetComponent<CanvasGroup>().interactable = true;
	}

	public override void HideContinueButton(Subtitle subtitle)
	{
		base.HideContinueButton(subtitle);

		uiControls.npcSubtitles.continueButton.GetComponent<CanvasGroup>().interactable = false;
	}
}
