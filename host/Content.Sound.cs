// Sound content: the game's sound cues and the interface sounds (blank clips), the music states' Wwise events,
// the Wwise prefab, a drill mission that sets the mission music and ramps a game parameter, and a buoy whose
// hum grows as the player nears it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	public static partial class Content
	{
		public const string DRILL_MISSION = "RED_ALERT";
		public const string BUOY = "Buoy";
		/// <summary>
		/// The game parameter (RTPC) the buoy drives.
		/// </summary>
		public const string BUOY_RTPC = "Proximity";

		/// <summary>
		/// The Wwise event each music state posts (SoundManager.musicEvents): the ambience, battle, menu
		/// and silence events WWiseMusicBridge names, and the station's.
		/// </summary>
		public static readonly Dictionary<MusicState, string> MusicEvents = new Dictionary<MusicState, string>
		{
			{ MusicState.NONE, "Set_State_Silence" },
			{ MusicState.SILENCE, "Set_State_Silence" },
			{ MusicState.MENU, "Set_State_Menu" },
			{ MusicState.UNEXPLORED, "Set_State_Ambience_Unexplored" },
			{ MusicState.EXPLORED, "Set_State_Ambience_Explored" },
			{ MusicState.STATION, "Set_State_Station" },
			{ MusicState.BATTLE, "Set_State_Battle" },
		};

		/// <summary>
		/// What the Wwise integration's prefab holds (its initializer); SoundManager makes one per run.
		/// </summary>
		public static GameObject WwisePrefab { get; private set; }
		public static PersistentObject Buoy { get; private set; }

		/// <summary>
		/// Builds the sound content; runs at the end of Build.
		/// </summary>
		private static void SoundAssets()
		{
			WwisePrefab = Host.Build.Prefab("WwiseGlobal");
			Host.Build.Finish(WwisePrefab, false);

			// RED_ALERT (activated by Lua ActivateMission): battle music and the threat parameter rising
			// over two seconds, then after five more the mission music is given back.
			MissionGraph drill = Graph(DRILL_MISSION);
			SetMissionMusic alarm = Node<SetMissionMusic>(drill, null);
			alarm.musicState = MusicState.BATTLE;
			RTPCTransition ramp = Node<RTPCTransition>(drill, alarm);
			ramp.rtpc = "Threat";
			ramp.endValue = 1f;
			ramp.duration = 2f;
			AwaitDelay hold = Node<AwaitDelay>(drill, ramp);
			hold.delay = 5f;
			Node<SetMissionMusic>(drill, hold).musicState = MusicState.DEFAULT;
			Missions.Add(drill);

			GameObject buoy = Host.Build.Prefab(BUOY);
			RTPCProximitySource hum = buoy.AddComponent<RTPCProximitySource>();
			hum.rtpc = BUOY_RTPC;
			hum.peakValue = 10f;
			hum.range = 200f;
			hum.active = true;
			Buoy = buoy.AddComponent<PersistentObject>();
			Buoy.prefabName = BUOY;
			Host.Build.Finish(buoy, false);
			Persistents.Add(Buoy);
		}

		/// <summary>
		/// One entry with a blank clip for every game sound cue (SoundManager.gameSounds).
		/// </summary>
		public static List<SoundEntry> GameSounds()
		{
			var entries = new List<SoundEntry>();
			foreach (SoundManager.GameSound cue in Enum.GetValues(typeof(SoundManager.GameSound)))
			{
				entries.Add(new SoundEntry
				{
					gameSound = cue,
					sounds = new List<AudioClip> { new AudioClip(0.5f) },
					currentSources = new List<AudioSource>(),
				});
			}
			return entries;
		}

		/// <summary>
		/// A blank clip for every interface sound, MISSING included (SoundManager.uiSounds).
		/// </summary>
		public static Dictionary<UISound, AudioClip> UISounds()
		{
			var sounds = new Dictionary<UISound, AudioClip>();
			foreach (UISound sound in Enum.GetValues(typeof(UISound)))
			{
				sounds[sound] = new AudioClip(0.3f);
			}
			return sounds;
		}
	}
}
