/// <summary>
/// Saved form of a Nebula.
/// </summary>
[System.Serializable]
public class NebulaData : PersistentData
{
    public float maxRange;
}
