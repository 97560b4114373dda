// The title scene's localization content: the languages besides English, and the main menu's layout on
// screen (where the pointer finds its texts for translation suggestions).
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	public static partial class TitleScene
	{
		/// <summary>
		/// The languages besides English, in the dropdown's order; each has its file
		/// StreamingAssets/Localization/&lt;code&gt;.json. French is still a work in progress.
		/// </summary>
		private static void AddLocales(List<Locale> locales)
		{
			locales.Add(new Locale { displayName = "Deutsch", code = "de", experimental = false });
			locales.Add(new Locale { displayName = "Français", code = "fr", experimental = true });
		}

		/// <summary>
		/// The main menu in screen pixels: its items in a column centred at x 960, from y 700 down in steps
		/// of 60 (New Game, Continue, Load Game, Options, Credits, Quit, the language), each 300 x 40,
		/// the news line below at y 100, 1200 x 40. A button's label covers the button.
		/// </summary>
		private static void LayOutMainMenu(GameObject panel)
		{
			float y = 700f;
			foreach (Transform item in new List<Transform>(ItemsOf(panel)))
			{
				bool news = item.name == "News";
				RectTransform rect = item.gameObject.AddComponent<RectTransform>();
				rect.sizeDelta = news ? new Vector2(1200f, 40f) : new Vector2(300f, 40f);
				rect.localPosition = new Vector3(960f, news ? 100f : y, 0f);
				foreach (Transform part in new List<Transform>(ItemsOf(item.gameObject)))
				{
					part.gameObject.AddComponent<RectTransform>().sizeDelta = rect.sizeDelta;
				}
				y -= news ? 0f : 60f;
			}
		}

		private static IEnumerable<Transform> ItemsOf(GameObject parent)
		{
			foreach (Transform child in parent.transform)
			{
				yield return child;
			}
		}
	}
}
