// The game scene's sound part: the world music's states and sector picks, and the in-game menu's music.
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	public static partial class GameScene
	{
		/// <summary>
		/// The world music plays the explored, unexplored and battle states (each sector picks its own
		/// from one track each); the in-game menu, while open, plays the menu music over the world's.
		/// </summary>
		private static void Sound(GameObject root)
		{
			WorldMusicSource world = root.GetComponentInChildren<WorldMusicSource>(true);
			world.explored = MusicState.EXPLORED;
			world.unexplored = MusicState.UNEXPLORED;
			world.threat = MusicState.BATTLE;
			world.exploredTracks = new List<MusicFreq> { new MusicFreq { state = MusicState.EXPLORED } };
			world.unexploredTracks = new List<MusicFreq> { new MusicFreq { state = MusicState.UNEXPLORED } };
			world.threatTracks = new List<MusicFreq> { new MusicFreq { state = MusicState.BATTLE } };

			MenuPanel menu = root.GetComponentInChildren<MenuPanel>(true);
			ModalMusicSource menuMusic = menu.gameObject.AddComponent<ModalMusicSource>();
			menuMusic.defaultState = MusicState.MENU;
			menuMusic.openPriority = 50f;
		}
	}
}
