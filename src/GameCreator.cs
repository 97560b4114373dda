/*
 * Builds a new GameData. It generates a universe from a seed and retries with the next seed until
 * UniverseGenerator validates it or maxAttempts runs out. It then places the player ship at the
 * first sector's coordinates and copies in technology, team and difficulty data. When preExplored
 * is set, every persistent object in every sector is marked discovered and fully visible.
 */
using UnityEngine;

public class GameCreator : MonoBehaviour
{
	private UniverseGenerator _generator;

	public GameStartPrefs startPrefs;

	public Ship playerShipPrefab;

	public int maxAttempts = 5;

	public bool randomSeed;
	public int seed;
	public bool preExplored;

	public UniverseGenerator UniverseGenerator
	{
		get
		{
			if (this._generator == null)
			{
				this._generator = GetComponent<UniverseGenerator>();
			}

			return this._generator;
		}
	}
	
	public virtual GameData CreateGame()
	{
		GameData gameData = new GameData();
		
		int startSeed = seed;
		if (randomSeed)
		{
			// The upper bound is exclusive for ints, so the seed stays below int.MaxValue.
			startSeed = UnityEngine.Random.Range(0, int.MaxValue);
		}

		bool validated = false;
		
		// For example, seed 42 with 5 attempts tries 42 to 46. If none validates, the last
		// generated universe is still used.
		for (int i = 0; !validated && i < maxAttempts; i++)
		{
			gameData = new GameData();
			gameData.initialSeed = startSeed + i;
			UniverseGenerator.CreateUniverse(gameData.initialSeed, gameData);
			
			validated = UniverseGenerator.ValidateUniverse(gameData);

			if (!validated && i < maxAttempts)
			{
				Debug.LogWarning("Generation produced invalid universe, trying again");
			}
		}

		if (!validated)
		{
			Debug.LogError("Generator failed to produce a valid universe in " + maxAttempts + " tries.");
		}

		// Without sectors there is nowhere to place the player, so the data is returned without
		// player, technology or team data.
		if (gameData.sectors == null || gameData.sectors.Count == 0)
		{
			Debug.LogError("Generator failed to produce any sectors");
			return gameData;
		}

		
		SectorData firstSector = gameData.sectors[0];
		SuperCoordinates coords = SuperCoordinates.FromSectorId(firstSector.SectorId);

		
		
		PlayerData playerData = new PlayerData();
		playerData.playerShipData = playerShipPrefab.GetSaveData();
		playerData.playerCoordinates = coords;
		
		gameData.playerData = playerData;

		gameData.technologyData = Manager<TechnologyManager>.Instance.GetSaveData();
		gameData.teamData = Manager<TeamManager>.Instance.GetSaveData();

		// Zero or negative difficulty falls back to 1.0.
		if (startPrefs.difficulty > 0)
		{
			gameData.difficulty = startPrefs.difficulty;
			Debug.Log("Difficulty is " + gameData.difficulty);
		}
		else
		{
			gameData.difficulty = 1.0f;
		}

		if (preExplored)
		{
			foreach (SectorData data in gameData.sectors)
			{
				foreach (PersistentData persistent in data.persistents)
				{
					persistent.playerDiscovered = true;
					persistent.lastVisibility = 1;

					if (persistent is WarpNexusData)
					{
						WarpNexusData nexus = persistent as WarpNexusData;
						// Lines are shown only for used nexuses that are not navigators.
						if (!nexus.isNavigator && nexus.used)
						{
							nexus.showLine = true;
						}
					}
				}
			}
		}

		return gameData;
	}
}
