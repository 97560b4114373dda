/// <summary>
/// Saved form of a WarpNexus.
/// </summary>
[System.Serializable]
public class WarpNexusData : PersistentData
{
    public string destinationId;
    public bool active = true;
    public bool isNavigator;
    public bool showLine;
    public bool used;
}
