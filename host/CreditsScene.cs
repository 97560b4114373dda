// The credits scene: Endgame rolling the end credits through a field of stars.
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// Builds the end credits scene: Endgame with its containers, the star it spawns and the credit
	/// entry its PrefabSelector picks; back to the title when done (or on Escape).
	/// </summary>
	public static class CreditsScene
	{
		public static void Build()
		{
			GameObject root = Host.Build.Root("Endgame");
			PrefabSelector selector = root.AddComponent<PrefabSelector>();
			Endgame endgame = root.AddComponent<Endgame>();
			endgame.credits = "Thank you for playing--Captain and crew--The station's engineers--Everyone who flew with us";
			endgame.minDepth = 100f;
			endgame.maxDepth = 2000f;
			endgame.width = 1000f;
			endgame.height = 600f;
			endgame.minObjects = 20;
			endgame.starContainer = Host.Build.Child(root, "Stars").transform;
			endgame.creditContainer = Host.Build.Child(root, "Credits").transform;
			endgame.starSpawn = Host.Build.Prefab("Star Spawn");

			GameObject credit = Host.Build.Prefab("Credit");
			EndGameCreditEntity entity = credit.AddComponent<EndGameCreditEntity>();
			entity.canvasGroup = credit.AddComponent<CanvasGroup>();
			Host.Build.Finish(credit, false);
			selector.selections = new List<PrefabSelection> { new PrefabSelection { prefab = credit, weight = 1 } };
			Host.Build.Finish(root);
		}
	}
}
