/// <summary>
/// A gateway to another nexus, possibly in another sector. Only an active nexus can be used; a
/// navigator nexus lets the player pick the destination (with the NEXUS_NAVIGATOR technology). Its
/// NexusNavigator is what the player interacts with.
/// </summary>
public class WarpNexus : PersistentObject
{
    public bool active = true;
    /// <summary>
    /// Persistent id of the nexus this one leads to.
    /// </summary>
    public string destinationId;
    public bool isNavigator;
    /// <summary>
    /// Whether the map draws the line to the destination.
    /// </summary>
    public bool showLine;
    /// <summary>
    /// Set once the player has warped through it.
    /// </summary>
    public bool used;

    /// <summary>
    /// Where the destination nexus is, or null when there is none.
    /// </summary>
    public SuperCoordinates Destination
    {
        get
        {
            if (string.IsNullOrEmpty(destinationId))
            {
                return null;
            }
            return GameWorld.GetPersistentSuperCoordinates(destinationId);
        }
    }

    public override PersistentData GetSaveData()
    {
        WarpNexusData data = new WarpNexusData();
        PopulateDefaultSave(data);
        data.destinationId = destinationId;
        data.active = active;
        data.isNavigator = isNavigator;
        data.showLine = showLine;
        data.used = used;
        return data;
    }

    public override void LoadFromData(PersistentData data)
    {
        base.LoadFromData(data);

        WarpNexusData nexusData = (WarpNexusData)data;
        destinationId = nexusData.destinationId;
        active = nexusData.active;
        isNavigator = nexusData.isNavigator;
        showLine = nexusData.showLine;
        used = nexusData.used;
    }
}
