// The game scene's alien parts: the conversation manager's database and actors, the Ulooquo team, the encounters,
// and the parts of the dialogue panel's line and continue button that its scripts read.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static partial class GameScene
	{
		/// <summary>
		/// Sets the alien fields of the managers under root before the scene is finished: the
		/// conversations and who speaks them for which team, the Ulooquo team under the TeamManager,
		/// the encounters, the dialogue panel's line (text and translation element) and its continue
		/// button (fader, button, label) that moves the conversation on.
		/// </summary>
		private static void Aliens(GameObject root)
		{
			ConversationManager conversations = root.GetComponentInChildren<ConversationManager>(true);
			conversations.conversationDatabase = Content.Conversations;
			if (conversations.actorTeams == null)
			{
				conversations.actorTeams = new Dictionary<ActorId, TeamId>();
			}
			if (conversations.defaultActors == null)
			{
				conversations.defaultActors = new Dictionary<TeamId, ActorId>();
			}
			conversations.actorNames[Content.ALIEN_ACTOR] = "Ulooquo Captain";
			conversations.actorTeams[Content.ALIEN_ACTOR] = Content.ALIEN_TEAM;
			conversations.defaultActors[Content.ALIEN_TEAM] = Content.ALIEN_ACTOR;

			Content.AlienTeam(root.GetComponentInChildren<TeamManager>(true).gameObject);
			root.GetComponentInChildren<EncounterManager>(true).encounters = new List<Encounter>(Content.Encounters);

			GameUIManager ui = root.GetComponentInChildren<GameUIManager>(true);
			SubtitleControls line = ui.dialoguePanel.uiControls.npcSubtitles;
			Part<TextMeshProUGUI>(line.teletype);
			Part<TranslationDisplayElement>(line.teletype);
			GameObject next = line.continueButton;
			Part<CanvasGroup>(next);
			Part<CanvasFader>(next);
			Button button = Part<Button>(next);
			if (next.GetComponent<DialogueContinueButton>() == null)
			{
				DialogueContinueButton continueButton = next.AddComponent<DialogueContinueButton>();
				button.onClick.AddListener(continueButton.OnClick);
				Host.Build.Text(next, "Label", string.Empty).gameObject.AddComponent<TranslationDisplayElement>();
			}
		}

		private static T Part<T>(GameObject go) where T : Component
		{
			return go.GetComponent<T>() ?? go.AddComponent<T>();
		}
	}
}
