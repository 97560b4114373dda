/// <summary>
/// Header of one save slot, stored next to the slot's game data so the load list can be shown
/// without reading every save.
/// </summary>
[System.Serializable]
public class SaveMeta
{
	/// <summary>
	/// File name of the slot (without extension), e.g. "QUICKSAVE_1700000000".
	/// </summary>
	public string slotId;
	/// <summary>
	/// Name shown in the load list, e.g. "Ship: 05-14 21:30".
	/// </summary>
	public string saveName;
	public string gameVersion;
	/// <summary>
	/// Local time of the save in DateTime ticks, not Unix seconds.
	/// </summary>
	public long timestamp;
	/// <summary>
	/// Sprite path for AssetManager.GetSprite, e.g. "Anomalies/Ruins"; empty when none.
	/// </summary>
	public string saveHintImage;
}
