/// <summary>
/// Saved form of a Star.
/// </summary>
[System.Serializable]
public class StarData : PersistentData
{
    public float baseVisibility;
    /// <summary>
    /// Height of the star's planet light above it.
    /// </summary>
    public float planetLightElevation;
}
