/*
 * Dialogue System UI for survey conversations. It shows them in a modal, localizes subtitle and
 * response text when the locale is not the default, and appends each line and each chosen order to
 * InteractionManager.CurrentLog. Open saves the current game context and switches to MODAL_DIALOG.
 * Close only closes the modal and fades out the backdrop. CloseComplete then deactivates the
 * panel, restores the saved context and invokes OnSurveyClose.
 */
using System;
using PixelCrushers.DialogueSystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SurveyPanel : AbstractDialogueUI
{
	// Public Variables
	public TextMeshProUGUI dialogueTitle;
	public UnityUIRoot uiRoot;
	public DialogueUIControls uiControls;
	public CanvasFader backFader;
	public Image anomalyImage;
	public RectTransform resourceContainer;

	public AlertControls alertControls = new AlertControls();

	private GameManager.GameContext previousContext;
	
	private ModalDialogue modal;

	public Action OnSurveyClose;
	// Public Properties
	public override AbstractUIAlertControls Alert
	{
		get { return alertControls; }
	}

	public override AbstractDialogueUIControls Dialogue
	{
		get { return uiControls; }
	}

	public override AbstractUIQTEControls QTEs
	{
		// No quick-time-event controls are provided.
		get { return null; }
	}

	public override AbstractUIRoot UIRoot
	{
		get { return uiRoot; }
	}
	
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
	
	// Unity Events
	public override void Start()
	{
		base.Start();
		// The panel starts inactive after the base setup runs.
		gameObject.SetActive(false);
	}
	// Public Methods	
	public override void OnContinue()
	{
		// Resources on display are cleared before the conversation moves on.
		InteractionManager.ClearResources();
		
		base.OnContinue();
	}

	public override void OnClick(object data)
	{
		base.OnClick(data);
		
		// The clicked data is treated as a Response; its text is logged in italics as the player's
		// orders.
		string response = ((Response) data).formattedText.text;

		if (InteractionManager.CurrentLog != null)
		{
			InteractionManager.CurrentLog.text += "\n<i>" +Manager<Player>.Instance.playerName +"'s Orders: " +response +"</i>\n\n";
		}
		
		InteractionManager.ClearResources();
	}

	public override void Open()
	{
		if (MetaUIManager.IsOpen(modal))
		{
			return;
		}

		base.Open();
		MetaUIManager.OpenModal(ModalDialogue);
		previousContext = GameManager.Context;
		GameManager.Context = GameManager.GameContext.MODAL_DIALOG;
		SoundManager.PlayUI(UISound.OPEN_SURVEY);

		// The continue button starts hidden and not interactable.
		backFader.Visible = true;
		uiControls.npcSubtitles.continueButton.GetComponent<CanvasFader>().Alpha = 0;
		uiControls.npcSubtitles.continueButton.GetComponent<Button>().interactable = false;
	}

	public override void ShowSubtitle(Subtitle subtitle)
	{
		// The symbol is worked out from the entry's default text before any localized text
		// replaces DialogueText.
		string convoName = DialogueManager.MasterDatabase.GetConversation(subtitle.dialogueEntry.conversationID).Title;
		string symbol = Manager<LocalizationManager>.Instance.anomalyLocalization.Symbol(convoName,
			subtitle.dialogueEntry.DefaultDialogueText, subtitle.dialogueEntry.id, "DIALOGUE");

		if (!LocalizationManager.IsDefaultLocale)
		{
			string localized = LocalizationManager.GetLocalizedText(symbol, true);
			subtitle.dialogueEntry.DialogueText = localized;
		}

		base.ShowSubtitle(subtitle);
		
		// The same symbol is handed to the teletype's TranslationDisplayElement after the base
		// call.
		uiControls.npcSubtitles.teletype.GetComponent<TranslationDisplayElement>().symbol = symbol;

		if (InteractionManager.CurrentLog != null)
		{
			InteractionManager.CurrentLog.text += subtitle.formattedText.text +"\n";
		}
	}

	public override void Close()
	{
		MetaUIManager.CloseModal(ModalDialogue);
		SoundManager.PlayUI(UISound.CLOSE_SURVEY);

		backFader.Visible = false;
	}
	
	public void CloseComplete()
	{
		gameObject.SetActive(false);
		// The context saved in Open is restored here, not in Close.
		GameManager.Context = previousContext;

		if (OnSurveyClose != null)
		{
			OnSurveyClose();
		}
	}

	public override void ShowResponses(Subtitle subtitle, Response[] responses, float timeout)
	{
		
		if (!LocalizationManager.IsDefaultLocale)
		{
			foreach (Response response in responses)
			{
				string convoName =
					DialogueManager.MasterDatabase.GetConversation(subtitle.dialogueEntry.conversationID).Title;
				string symbol = Manager<LocalizationManager>.Instance.dialogueLocalization.Symbol(convoName,
					response.destinationEntry.MenuText, response.destinationEntry.id, "MENU");
				string localized = LocalizationManager.GetLocalizedText(symbol, true);
				// A response whose lookup returns null keeps its original text.
				if (localized != null)
				{
					response.destinationEntry.DialogueText = localized;
				}
			}
		}
		
		base.ShowResponses(subtitle, responses, timeout);
	}
}
