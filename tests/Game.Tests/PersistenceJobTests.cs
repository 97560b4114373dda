using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Where things stand across a save and in the physics: launching from the station saves the launch
/// point, and ships summoned on one spot are pushed apart.
/// </summary>
public class PersistenceJobTests
{
	private static readonly string[] NewGame =
	{
		"frames 90", "send MainMenu NewGame", "frames 5",
		"set NameField Ada", "set ShipField Dawn", "send NewGameMenu NewGame", "frames 180",
	};

	private static Vector3 StationPosition => GameWorld.GetPersistent(Host.Content.STATION_ID).transform.position;

	/// <summary>
	/// Launch saves the game with the ship outside the station; the next run's Continue puts the
	/// ship there (not at the docked position).
	/// </summary>
	[Fact]
	public void Launch_SavesTheLaunchPoint_ContinueStartsThere()
	{
		string saves = Path.Combine(Path.GetTempPath(), "host-test-" + Guid.NewGuid().ToString("N"));
		try
		{
			Vector3 launched;
			using (var game = new Harness(saves).Run(NewGame))
			{
				Player.PlayerShip.transform.position = StationPosition + new Vector3(0f, 0f, -15f);
				Player.PlayerShip.Rigid.velocity = Vector3.zero;
				game.Run("frames 2", "key E", "frames 120", "click Launch");
				launched = Player.PlayerShip.transform.position;
				Assert.Equal(28f, Vector3.Distance(launched, StationPosition), 0);
			}
			using (var game = new Harness(saves).Run("frames 90", "send MainMenu Continue", "frames 240"))
			{
				Assert.Equal(GameManager.GameContext.IN_GAME, GameManager.Context);
				Vector3 position = Player.PlayerShip.transform.position;
				Assert.True(Vector3.Distance(new Vector3(launched.x, 0f, launched.z), new Vector3(position.x, 0f, position.z)) < 1f,
					"continued at " + position + ", launched at " + launched);
				Assert.Equal(string.Empty, game.Faults());
			}
		}
		finally
		{
			if (Directory.Exists(saves))
			{
				Directory.Delete(saves, true);
			}
		}
	}

	/// <summary>
	/// Two raiders summoned on one spot are parted in the game's plane by the next physics step, and
	/// their AIs, each pushing off its neighbour, leave no position NaN.
	/// </summary>
	[Fact]
	public void Summon_TwoRaidersOnOneSpot_ArePartedAndStaySound()
	{
		using (var game = new Harness().Run(NewGame))
		{
			game.Run("send InteractionManager Summon Raider", "send InteractionManager Summon Raider", "frames 2");
			Ship[] raiders = GameWorld.ActiveShips.Where(s => s.prefabName == "Raider").ToArray();
			Assert.Equal(2, raiders.Length);
			Vector3 apart = raiders[0].transform.position - raiders[1].transform.position;
			Assert.True(new Vector3(apart.x, 0f, apart.z).magnitude > 1f, "apart by " + apart);

			game.Run("frames 60");
			foreach (Ship ship in GameWorld.ActiveShips)
			{
				Vector3 p = ship.transform.position;
				Assert.False(float.IsNaN(p.x + p.y + p.z), ship.name + " at " + p);
			}
			Assert.True(Vector3.Distance(raiders[0].transform.position, raiders[1].transform.position) > 1f);
		}
	}
}
