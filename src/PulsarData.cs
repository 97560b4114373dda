/// <summary>
/// Saved form of a Pulsar.
/// </summary>
[System.Serializable]
public class PulsarData : PersistentData
{
    public float period;
}
