using System.Collections.Generic;

/// <summary>
/// Saved form of a PersistentObject, kept in its sector's SectorData. Subclasses (PlanetData, ShipData,
/// StarData...) are written with a "$type" token by GameManager's JSON settings, so every data class
/// keeps public fields and a parameterless constructor.
/// </summary>
[System.Serializable]
public class PersistentData
{
    public string persistentId;
    public string prefabName;
    /// <summary>
    /// Name of the scene object; searched by the Find command.
    /// </summary>
    public string name;

    /// <summary>
    /// Local position in the sector (y is not saved).
    /// </summary>
    public float x;
    public float z;

    /// <summary>
    /// Where the object was when saved; may be stale or null, the sector and x/z are authoritative.
    /// </summary>
    public SuperCoordinates coordinates;

    /// <summary>
    /// Landmarks are indexed by id across all sectors (GameData.GetLandmark).
    /// </summary>
    public bool isLandmark;
    public bool playerDiscovered;
    /// <summary>
    /// Visibility the object had when last saved: a multiplier of a viewer's detection range, used for
    /// its map icon while the object is not loaded.
    /// </summary>
    public float lastVisibility;

    /// <summary>
    /// Persistent flags such as "OBJECTIVE" or "ACTIVE".
    /// </summary>
    public List<string> flags = new List<string>();

    /// <summary>
    /// Saved state of the object's IPersistentComponents, keyed by component class name. Values are
    /// declared as object, so they are written with their "$type".
    /// </summary>
    public Dictionary<string, object> componentData = new Dictionary<string, object>();

    /// <summary>
    /// The saved state of the named component when it is itself a PersistentData (e.g. "Orbit" gives
    /// the OrbitData), otherwise null.
    /// </summary>
    public PersistentData FindData(string type)
    {
        object data;
        if (componentData == null || !componentData.TryGetValue(type, out data))
        {
            return null;
        }

        return data as PersistentData;
    }
}
