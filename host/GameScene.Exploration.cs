// The game scene's exploration parts: the anomaly manager's lander and conversations, and the survey panel's
// dialogue controls.
using PixelCrushers.DialogueSystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static partial class GameScene
	{
		/// <summary>
		/// AnomalyManager's lander and anomaly conversations, the portrait material the interactions
		/// repaint, and the parts of the survey panel's line and continue button that its scripts read:
		/// the line's text, and a continue button (fader, button, label) that answers the panel.
		/// </summary>
		private static void Exploration(GameObject root, GameUIManager ui)
		{
			AnomalyManager anomalies = root.GetComponentInChildren<AnomalyManager>(true);
			anomalies.landerPrefab = Content.Lander;
			anomalies.database = Content.AnomalyDatabase;
			InteractionManager interactions = root.GetComponentInChildren<InteractionManager>(true);
			if (interactions.portraitMaterial == null)
			{
				interactions.portraitMaterial = new Material();
			}

			SubtitleControls line = ui.surveyPanel.uiControls.npcSubtitles;
			Need<TextMeshProUGUI>(line.teletype);
			Need<TranslationDisplayElement>(line.teletype);
			GameObject next = line.continueButton;
			Need<CanvasGroup>(next);
			Need<CanvasFader>(next);
			Button button = Need<Button>(next);
			if (next.GetComponent<DialogueContinueButton>() == null)
			{
				DialogueContinueButton continueButton = next.AddComponent<DialogueContinueButton>();
				button.onClick.AddListener(continueButton.OnClick);
				Host.Build.Text(next, "Label", string.Empty).gameObject.AddComponent<TranslationDisplayElement>();
			}
		}

		private static T Need<T>(GameObject go) where T : Component
		{
			return go.GetComponent<T>() ?? go.AddComponent<T>();
		}
	}
}
