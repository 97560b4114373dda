using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's content: every technology, ship module, anomaly, discovery, procedural placement,
/// sector, mission and persistent object prefab the game can use. The lists are filled in the
/// inspector (by the host here); DoAll adds what follows from them.
/// </summary>
public class AssetManager : Manager<AssetManager>
{
	public List<Technology> allTechnologies = new List<Technology>();
	public List<ShipModule> allShipModules = new List<ShipModule>();
	public List<PlanetAnomaly> allAnomalies = new List<PlanetAnomaly>();
	public List<Discovery> allDiscoveries = new List<Discovery>();
	public List<ProceduralPlacement> allProceduralPlacements = new List<ProceduralPlacement>();
	/// <summary>
	/// Images shown with the end credits; DoAll adds every anomaly's image.
	/// </summary>
	public List<Sprite> allAnomalySprites = new List<Sprite>();
	/// <summary>
	/// Authored sector prefabs the universe is generated from.
	/// </summary>
	public List<GameSector> allSectors = new List<GameSector>();
	/// <summary>
	/// Every persistent prefab (ships, planets, stars, nexuses...); PersistentFactory finds them by name.
	/// </summary>
	public List<PersistentObject> allPersistents = new List<PersistentObject>();
	public List<MissionGraph> allMissions = new List<MissionGraph>();

	public static List<GameSector> AllSectors => Instance.allSectors;

	public static List<MissionGraph> AllMissions => Instance.allMissions;

	/// <summary>
	/// Sprite by resource path, e.g. "Anomalies/Ruins" or "Images/Portraits/Captain"; null when there
	/// is none.
	/// </summary>
	public static Sprite GetSprite(string path)
	{
		return string.IsNullOrEmpty(path) ? null : Resources.Load<Sprite>(path);
	}

	public override void Init()
	{
		base.Init();
		DoAll();
	}

	private void Start()
	{
		DoAll();
	}

	/// <summary>
	/// Fills the lists that follow from the others: allAnomalySprites gets each anomaly's image it
	/// doesn't hold yet.
	/// </summary>
	public void DoAll()
	{
		foreach (PlanetAnomaly anomaly in allAnomalies)
		{
			if (anomaly != null && anomaly.image != null && !allAnomalySprites.Contains(anomaly.image))
			{
				allAnomalySprites.Add(anomaly.image);
			}
		}
	}
}
