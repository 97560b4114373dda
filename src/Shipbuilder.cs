using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Sirenix.OdinInspector;

/// <summary>
/// Builds ships from module prefabs and blueprints, and saves player blueprints with a preview
/// image.
/// </summary>
public class Shipbuilder : Manager<Shipbuilder> 
{
	[NonSerialized] private bool initialized = false;


	[SerializeField] public string bluePrintName = "Blueprint";
	private List<ShipBlueprint> blueprints;
	/// <summary>
	/// A dictionary for look-up of modules. Used to instantiate new modules.
	/// </summary>
	private Dictionary<string, ShipModule> modulePrefabs;
	[NonSerialized] private List<ShipModule> _allModules;

	// Should be set in the Inspector
	public ShipGrid shipGrid;
	public Light shipLight;
	public Camera shipCamera;

	/// <summary>
	/// Returns all modules available. Uses lazy instantiation.
	/// </summary>
	/// <value>All modules.</value>
	public static List<ShipModule> AllModules
	{
		get
		{
			// Init may run from here, from GetModuleInstance, or from an explicit call; the
			// initialized flag makes repeat calls return early.
			if(!Instance.initialized)
			{
				Instance.Init();
			}
			return Instance._allModules;
		}
	}

	public static List<ShipBlueprint> Blueprints
	{
		get
		{
			return Instance.blueprints;
		}
	}

	public static string PlayerBlueprintPath
	{
		get
		{
			return Application.persistentDataPath + "/blueprints";
		}
	}

	private void Awake()
	{

	}

	private void Start()
	{
		IsGridActive = false;
	}

	/// <summary>
	/// Initializes the ship builder, mostly used for loading all ship module
	/// prefabs.
	/// </summary>
	public override void Init()
	{
		if(initialized) return;
		modulePrefabs = new Dictionary<string, ShipModule>();
		_allModules = new List<ShipModule>();
		// A later module with the same name replaces the earlier one in the lookup, yet both stay
		// in _allModules.
		foreach(var module in Manager<AssetManager>.Instance.allShipModules)
		{
			if(modulePrefabs.ContainsKey(module.name))
			{
				Debug.LogWarning("Duplicate module key: " + module.name);
			}
			modulePrefabs[module.name] = module;
			_allModules.Add(module);
		}
		// Sorted by display name, so lists built from AllModules come out alphabetical.
		_allModules.Sort(delegate(ShipModule x, ShipModule y) 
		{
			return x.moduleName.CompareTo(y.moduleName);
		});
		initialized = true;
	}

	/// <summary>
	/// Loads blueprints from the resources folder, and also from the player folder.
	/// </summary>
	public static void RefreshBlueprints()
	{
		// Stock blueprints are loaded first; every refresh replaces the list, dropping any earlier
		// custom instances.
		Instance.blueprints = new List<ShipBlueprint>(Resources.LoadAll<ShipBlueprint>("Blueprints"));

		string blueprintPath = Shipbuilder.PlayerBlueprintPath;

		if(!Directory.Exists(blueprintPath))
		{
			Directory.CreateDirectory(blueprintPath);
		}
		string[] files = Directory.GetFiles(PlayerBlueprintPath, "*.json");

		for(int i = 0; i < files.Length; i++)
		{
			string text = File.ReadAllText(files[i]);
			// Every "$type" in the file must name a ModuleData type before TypeNameHandling.Auto
			// is allowed to create objects from it; any other type name makes the whole file be
			// skipped.
			if(!HasOnlyModuleDataTypes(JToken.Parse(text)))
			{
				Debug.LogWarning("Skipping blueprint with unsupported types: " + files[i]);
				continue;
			}
			ShipBlueprintData data = JsonConvert.DeserializeObject<ShipBlueprintData>(text, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto });
			ShipBlueprint instance = ScriptableObject.CreateInstance<ShipBlueprint>();
			instance.bluePrintName = data.bluePrintName;
			instance.description = data.description;
			instance.moduleData = data.moduleData;
			instance.custom = true;

			// Try to load image
			string imagePath = Shipbuilder.PlayerBlueprintPath + "/" + data.imageFile + ".png";
			if(File.Exists(imagePath))
			{
				byte[] imageBytes = File.ReadAllBytes(imagePath);
				// LoadImage resizes the texture to the PNG's size, so 256x256 only serves as a
				// starting size.
				instance.shipImage = new Texture2D(256,256);
				instance.shipImage.LoadImage(imageBytes);
			}

			Instance.blueprints.Add(instance);
		}

		// Inspect blueprints and calculate data about them
		foreach(ShipBlueprint blueprint in Instance.blueprints)
		{
			// Cost and tech requirements are rebuilt from scratch, because stock blueprint assets
			// keep these values between refreshes.
			blueprint.normalizedCost = 0;
			blueprint.techRequirements = new List<Technology>();
			blueprint.CalculateNormalizedCost();
			foreach(ModuleData moduleData in blueprint.moduleData)
			{
				// GetPrefab reads modulePrefabs, which stays null until Init has run.
				var prefab = GetPrefab(moduleData.prefabName);
				if(prefab == null)
				{
					Debug.LogWarning(moduleData.prefabName + " doesn't exist");
					continue;
				}
				if(prefab.techPrerequisite != null) 
				{
					if(!blueprint.techRequirements.Contains(prefab.techPrerequisite) && prefab.techPrerequisite.name != "_DEV_CHEAT") 
						blueprint.techRequirements.Add(prefab.techPrerequisite);
				}

			}
		}

		// Cheapest first, by normalized cost.
		Instance.blueprints.Sort(delegate(ShipBlueprint x, ShipBlueprint y)
		{
			return x.normalizedCost.CompareTo(y.normalizedCost);
		});
	}

	/// <summary>
	/// Returns true for a scalar token, and for a container with no "$type" properties anywhere in
	/// it.
	/// </summary>
	private static bool HasOnlyModuleDataTypes(JToken token)
	{
		JContainer container = token as JContainer;
		if(container == null) return true;
		foreach(JToken t in container.Descendants())
		{
			JProperty prop = t as JProperty;
			if(prop == null || prop.Name != "$type") continue;
			if(prop.Value.Type != JTokenType.String) return false;
			// A name that does not resolve makes the check fail, as does a non-string value.
			Type type = Type.GetType((string)prop.Value, false);
			if(type == null || !typeof(ModuleData).IsAssignableFrom(type)) return false;
		}
		return true;
	}

	public static bool IsGridActive
	{
		get
		{
			return Instance.shipGrid.gameObject.activeSelf;
		}
		set
		{
			Instance.shipGrid.gameObject.SetActive(value);
		}
	}

	/// <summary>
	/// Returns a new instance of a ship module (prefab)
	/// </summary>
	/// <returns>The module instance.</returns>
	/// <param name="moduleName">Module name.</param>
	public static ShipModule GetModuleInstance(string moduleName)
	{
		if(!Instance.initialized)
		{ 
			Instance.Init();
		}
		if(!Instance.modulePrefabs.ContainsKey(moduleName))
		{
			
			Debug.Log("No such module '" + moduleName+ "'");
			Debug.Log(Instance.modulePrefabs.Count);

			return null;
		}
		ShipModule template = Instance.modulePrefabs[moduleName];
		return UnityEngine.Object.Instantiate(template);
	}

	/// <summary>
	/// Gets the module world position. Assumes something has already been
	/// instantiated in the right slot.
	/// </summary>
	/// <returns>The module position.</returns>
	/// <param name="coord">Coord.</param>
	public static Vector3 GetModulePosition(HexCoordinates coord, float scale)
	{
		// Throws instead of returning a value when the coordinate lies outside the grid.
		ShipGridCell cell = Instance.shipGrid.GetCell(coord);
		if(cell == null)
		{
			throw new System.Exception("Cell coordinates out of range");
		}
		else
		{
			return cell.transform.localPosition * scale;
		}
	}

	/// <summary>
	/// Gets the neighbors of a module. Empty tiles are ignored.
	/// </summary>
	/// <returns>The neighbors.</returns>
	public static List<ShipModule> GetNeighbors(Ship ship, HexCoordinates coordinates)
	{
		var neighbors = new List<ShipModule>();
		foreach(HexCoordinates coord in Instance.shipGrid.GetNeighbors(coordinates))
		{
			ShipModule mod = ship.GetModuleAt(coord);
			if(mod != null){
				neighbors.Add(mod);
			} 
		}
		return neighbors;
	}

	/// <summary>
	/// Gets a module from the internal dictionary by its module name
	/// </summary>
	/// <returns>The prefab.</returns>
	/// <param name="prefabName">Module name.</param>
	public static ShipModule GetPrefab(string prefabName)
	{
		ShipModule module = null;
		Instance.modulePrefabs.TryGetValue(prefabName, out module);
		return module;
	}

	/// <summary>
	/// Spawns a ship module based on its module name
	/// </summary>
	public static ShipModule BuildModule(Ship ship, string moduleName, HexCoordinates coord)
	{

		var module = GetModuleInstance(moduleName);
		if(module == null)
		{
			Debug.LogWarning("Unable to instance '" + moduleName + "'");
			return null;
		}
		// The name is reset to the lookup key so the clone's name matches its module name;
		// GetPrefab and the blueprint checks look modules up by that name.
		module.name = moduleName;
		ship.AddModule(module, coord);
		return module;
	}

	/// <summary>
	/// Finds all modules which are separated from the core of the vessel
	/// </summary>
	public static ICollection<ShipModule> FindOrphans(Ship ship)
	{
		List<ShipModule> orphans = new List<ShipModule>();
		HashSet<HexCoordinates> testSet = new HashSet<HexCoordinates>();
		// Marks every occupied cell reachable from the origin; modules outside that set are cut
		// off from the core.
		Instance.shipGrid.FloodFill
		(
			HexCoordinates.Origin,
			testSet,
			ship.HasModuleAt
		);
		foreach(var module in ship.Modules)
		{
			if(!testSet.Contains(module.coordinates))
			{
				orphans.Add(module);
			}	
		}
		return orphans;
	}

	/// <summary>
	/// Builds the ship from data.
	/// </summary>
	/// <param name="ship">Ship.</param>
	/// <param name="data">Data.</param>
	public static void BuildShipFromData(Ship ship, ShipData data)
	{
		// Takes child 0 every pass because each removal detaches the module from the container;
		// the loop stops once it is empty.
		while(ship.moduleContainer.childCount > 0)
		{
			Transform child = ship.moduleContainer.GetChild(0);
			ShipModule module = child.GetComponent<ShipModule>();
			ship.RemoveModule(module);
			ReturnModuleInstance(module);
		}

		foreach(ModuleData md in data.moduleData)
		{
			ShipModule module = BuildModule(ship,md.prefabName,new HexCoordinates(md.x, md.y));
			if(module != null) module.LoadFromData(md);
		}
		ship.RefreshBuild();
	}

	/// <summary>
	/// Build vessel from data
	/// </summary>
	public static void BuildShipFromBlueprint(Ship ship, ShipBlueprint blueprint)
	{
		// Iterates over a copy because RemoveModule changes ship.Modules.
		List<ShipModule> tempModules = new List<ShipModule>(ship.Modules);
		foreach(ShipModule module in tempModules)
		{
			ship.RemoveModule(module);
			ReturnModuleInstance(module);
		}
		foreach(ModuleData md in blueprint.moduleData)
		{
			ShipModule module = BuildModule(ship,md.prefabName,new HexCoordinates(md.x, md.y));
			if(module != null) module.LoadFromData(md);
		}
		// RepairFully runs before RefreshBuild and RefreshTotalHealth, so the new ship starts from
		// full health.
		ship.RepairFully();
		ship.RefreshBuild();
		ship.RefreshTotalHealth();
	}

	public static void CreatePlayerBlueprint(string name, string description)
	{
		// Store locally
		string bluePrintPath = PlayerBlueprintPath;

		if(!Directory.Exists(bluePrintPath))
		{
			Directory.CreateDirectory(bluePrintPath);
		}
		ShipBlueprintData bp = new ShipBlueprintData();
		bp.bluePrintName = name;
		bp.description = description;
		// The name serves as the file name for both the JSON and the PNG, so saving under an
		// existing name overwrites that blueprint.
		bp.imageFile = name;

		ShipData data = Player.PlayerShip.GetSaveData() as ShipData;
		bp.moduleData = data.moduleData;
		string text = JsonConvert.SerializeObject(bp, Formatting.Indented, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto });
		string filePath = bluePrintPath + "/" + name + ".json";
		File.WriteAllText(filePath, text);

		// Convert to texture and save

		Instance.shipGrid.gameObject.SetActive(false);
		// The camera's own target is kept so it can be put back once the capture is done.
		RenderTexture camTexture = Instance.shipCamera.targetTexture;
		RenderTexture renderTexture = new RenderTexture(256,256,24);
		Instance.shipCamera.targetTexture = renderTexture;
		Instance.shipCamera.Render();

		RenderTexture.active = renderTexture;
		// ReadPixels copies from RenderTexture.active, which was just set to the off-screen
		// target.
		Texture2D texture = new Texture2D(256,256, TextureFormat.RGB24, false);
		texture.ReadPixels(new Rect(0,0,256,256),0,0);
		texture.Apply();

		byte[] imageBytes = texture.EncodeToPNG();
		string imagePath = bluePrintPath + "/" + name + ".png";

		File.WriteAllBytes(imagePath,imageBytes);

		Instance.shipGrid.gameObject.SetActive(true);
		Instance.shipCamera.targetTexture = camTexture;
		// The capture's textures are released once the picture is written.
		RenderTexture.active = null;
		Destroy(renderTexture);
		Destroy(texture);

	}

	/// <summary>
	/// Deletes a player blueprint and its image from disk and from the blueprint list.
	/// </summary>
	public static void DeletePlayerBlueprint(ShipBlueprint blueprint)
	{
		string jsonPath = PlayerBlueprintPath + "/" + blueprint.bluePrintName + ".json";
		string imagePath = PlayerBlueprintPath + "/" + blueprint.bluePrintName + ".png";
		// File.Delete does nothing when the file is absent, so a blueprint with no preview still
		// deletes.
		File.Delete(jsonPath);
		File.Delete(imagePath);
		Instance.blueprints.Remove(blueprint);
	}

	/// <summary>
	/// Destroys a module instance, whether or not this is during play or editmode.
	/// </summary>
	/// <param name="module">Module.</param>
	public static void ReturnModuleInstance(ShipModule module)
	{
		module.transform.parent = null;
		if (Application.isPlaying)
		{
			// Destroy is deferred to the end of the frame; in edit mode only DestroyImmediate
			// takes effect.
			Destroy(module.gameObject);
		}
		else
		{
			DestroyImmediate(module.gameObject);
		}
	}

}
