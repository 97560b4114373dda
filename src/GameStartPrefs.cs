/// <summary>
/// Choices made on the new game form, held by GameCreator until the new game is created.
/// </summary>
[System.Serializable]
public class GameStartPrefs
{
	public string playerName;
	public string shipName;
	/// <summary>
	/// Multiplier copied into GameData.difficulty; 0 or less means 1.
	/// </summary>
	public float difficulty = 1f;
	/// <summary>
	/// Seed for the universe simulation run from the editor (HybridUniverseGenerator.SimulateUniverse);
	/// a real new game takes GameCreator's own seed and randomSeed.
	/// </summary>
	public int seed;
	public bool randomSeed;
}
