// The title scene's story part: the missions the asset manager lists and the new game's start state.
using System.Collections.Generic;

namespace Host
{
	public static partial class TitleScene
	{
		/// <summary>
		/// Every mission in the asset manager's list; MetaManager hands a new game the start state.
		/// </summary>
		private static void Story(AssetManager assets, MetaManager metaManager)
		{
			assets.allMissions = new List<MissionGraph>(Content.Missions);
			metaManager.playerStartState = Content.StartState;
		}
	}
}
