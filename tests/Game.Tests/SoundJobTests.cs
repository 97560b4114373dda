using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

/// <summary>
/// The sound jobs, driven as a player drives the program: the music the game posts to Wwise as the
/// situation changes (title, sector ambience, station, battle, menus, missions), the volumes the
/// options set, the game's sound cues on the pooled audio sources, and the game parameters (RTPCs).
/// </summary>
public class SoundJobTests
{
	private static readonly string[] NewGame =
	{
		"frames 90", "send MainMenu NewGame", "frames 5",
		"set NameField Ada", "set ShipField Dawn", "set DifficultySlider 1",
		"send NewGameMenu NewGame", "frames 180",
	};

	/// <summary>
	/// A fresh start with the Wwise stand-in's record emptied (it lives outside the game's statics).
	/// </summary>
	private static Harness Start()
	{
		var game = new Harness();
		AkSoundEngine.PostedEvents.Clear();
		AkSoundEngine.RTPCValues.Clear();
		return game;
	}

	private static string Music => AkSoundEngine.PostedEvents.LastOrDefault();

	private static float Rtpc(string name) => AkSoundEngine.RTPCValues.TryGetValue(name, out float v) ? v : float.NaN;

	private static Ship Raider => GameWorld.ActiveShips.First(s => s.prefabName == Content.RAIDER);

	/// <summary>
	/// The title plays the menu music; a new game starts the home sector's unexplored ambience (its
	/// planets are unexplored), chosen as the sector's own pick, with the threat parameter cleared.
	/// </summary>
	[Fact]
	public void NewGame_PostsTheSectorsAmbience_AfterTheMenuMusic()
	{
		using (Harness game = Start().Run("frames 90"))
		{
			Assert.Equal("Set_State_Menu", Music);
			game.Run(NewGame.Skip(1).ToArray());
			Assert.Equal("Set_State_Ambience_Unexplored", Music);
			Assert.Equal(MusicState.UNEXPLORED, GameWorld.PlayerSector.unexploredOverride);
			Assert.Equal(MusicState.BATTLE, GameWorld.PlayerSector.threatOverride);
			Assert.Equal(0f, Rtpc("Threat"));
			Assert.Equal(string.Empty, game.Faults());
		}
	}

	/// <summary>
	/// Docking switches to the station music; launching gives the sector's ambience back.
	/// </summary>
	[Fact]
	public void Docking_SwitchesToTheStationMusic_LaunchingBack()
	{
		using (Harness game = Start().Run(NewGame))
		{
			Vector3 station = GameWorld.GetPersistent(Content.STATION_ID).transform.position;
			for (int i = 0; i < 200 && Vector3.Distance(Player.PlayerShip.Position, station) > 30f; i++)
			{
				game.Run("key W 5");
			}
			game.Run("key E", "frames 120");
			Assert.Equal("Set_State_Station", Music);
			game.Run("click Launch", "frames 60");
			Assert.Equal("Set_State_Ambience_Unexplored", Music);
		}
	}

	/// <summary>
	/// A hostile ship within 400 units switches to battle; the battle music holds while it stays
	/// within 1500 and ends only beyond that (so it does not flicker at one border).
	/// </summary>
	[Fact]
	public void HostileNearby_SwitchesToBattle_UntilItIsFarAway()
	{
		using (Harness game = Start().Run(NewGame).Run("send InteractionManager Summon Raider", "frames 30"))
		{
			Assert.Equal("Set_State_Battle", Music);
			Raider.transform.position = Player.PlayerPosition + new Vector3(1000f, 0f, 0f);
			game.Run("frames 30");
			Assert.Equal("Set_State_Battle", Music);
			Raider.transform.position = Player.PlayerPosition + new Vector3(2000f, 0f, 0f);
			game.Run("frames 30");
			Assert.Equal("Set_State_Ambience_Unexplored", Music);
		}
	}

	/// <summary>
	/// The options' master volume goes to the mixer in decibels (-80, silence, at zero) and scales
	/// the music's Volume parameter (0..50, silent at zero); the music volume scales it too.
	/// </summary>
	[Fact]
	public void MasterVolume_ReachesTheMixerAndTheMusicVolume()
	{
		using (Harness game = Start().Run("frames 90", "send MainMenu Options", "frames 30", "set MasterVolume 0.5"))
		{
			AudioMixer mixer = Manager<SoundManager>.Instance.audioMixer;
			Assert.True(mixer.GetFloat("MasterVolume", out float db));
			Assert.Equal(20f * Mathf.Log(0.5f), db, 3);
			Assert.Equal(25f, Rtpc("Volume"), 3);
			game.Run("set MusicVolume 0.4");
			Assert.Equal(10f, Rtpc("Volume"), 3);
			// At zero the mixer and the music are silent.
			game.Run("set MasterVolume 0");
			Assert.True(mixer.GetFloat("MasterVolume", out db));
			Assert.Equal(-80f, db);
			Assert.Equal(0f, Rtpc("Volume"));
		}
	}

	/// <summary>
	/// A turret's shot plays its cue on one of the pooled audio sources at the turret; no cue goes
	/// without a sound entry.
	/// </summary>
	[Fact]
	public void TurretFire_PlaysItsCueOnAPooledSource()
	{
		using (Harness game = Start().Run(NewGame).Run("send InteractionManager Summon Raider"))
		{
			SoundEntry fire = Manager<SoundManager>.Instance.gameSounds.Find(e => e.gameSound == SoundManager.GameSound.TURRET_FIRE);
			for (int i = 0; i < 600 && fire.currentSources.Count == 0; i++)
			{
				game.Run("frames 1");
			}
			AudioSource source = Assert.Single(fire.currentSources);
			Assert.True(source.isPlaying);
			Assert.Same(fire.sounds[0], source.clip);
			Assert.Same(Manager<SoundManager>.Instance.transform, source.transform.parent);
			Assert.DoesNotContain("No sound entries", game.Output.ToString());
		}
	}

	/// <summary>
	/// The drill mission's music (priority 10) overrides the world's ambience and its node ramps the
	/// threat parameter to 1 over two seconds; when the mission gives its music back (DEFAULT,
	/// priority 0) the world's plays again. The in-game menu's music plays only while it is open.
	/// </summary>
	[Fact]
	public void MusicPriority_TheHighestSourceWins_ASourceAtZeroYields()
	{
		using (Harness game = Start().Run(NewGame).Run("lua ActivateMission(\"RED_ALERT\")", "frames 60"))
		{
			Assert.Equal("Set_State_Battle", Music);
			Assert.InRange(Rtpc("Threat"), 0.3f, 0.7f);
			game.Run("frames 90");
			Assert.InRange(Rtpc("Threat"), 1f, 1.05f);
			game.Run("frames 330");
			Assert.Equal("Set_State_Ambience_Unexplored", Music);
			game.Run("key Escape", "frames 30");
			Assert.Equal("Set_State_Menu", Music);
			game.Run("send MenuPanel Close", "frames 30");
			Assert.Equal("Set_State_Ambience_Unexplored", Music);
		}
	}

	/// <summary>
	/// The buoy's hum parameter peaks at 10 on it and falls off linearly to 0 at 200 units: the
	/// player 50 units away hears 7.5.
	/// </summary>
	[Fact]
	public void Buoy_SetsItsParameterByTheDistance()
	{
		using (Harness game = Start().Run(NewGame).Run("send InteractionManager Summon Buoy", "frames 2"))
		{
			Assert.Equal(7.5f, Rtpc(Content.BUOY_RTPC), 1);
		}
	}
}
