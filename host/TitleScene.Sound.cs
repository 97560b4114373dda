// The title scene's sound part: the sound manager's cues, interface sounds and music events, its Wwise bridge,
// and the title screen's menu music.
using UnityEngine;

namespace Host
{
	public static partial class TitleScene
	{
		/// <summary>
		/// The sound manager as its inspector holds it: Wwise on (the bridge beside it, the Wwise prefab),
		/// the music states' events, a blank clip for each game sound cue and each interface sound.
		/// </summary>
		private static void Sound(SoundManager sound)
		{
			sound.enableWise = true;
			sound.wwisePrefab = Content.WwisePrefab;
			sound.gameObject.AddComponent<WWiseMusicBridge>();
			sound.musicEvents = new System.Collections.Generic.Dictionary<MusicState, string>(Content.MusicEvents);
			sound.gameSounds = Content.GameSounds();
			sound.uiSounds = Content.UISounds();
		}

		/// <summary>
		/// The title screen plays the menu music (a plain source: priority 1, gone with the screen).
		/// </summary>
		private static void MenuMusic(GameObject root)
		{
			Host.Build.Child<MusicStateSource>(root, "MenuMusic").defaultState = MusicState.MENU;
		}
	}
}
