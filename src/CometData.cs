/// <summary>
/// Saved form of a Comet: the shape and orientation of its orbit.
/// </summary>
[System.Serializable]
public class CometData : PersistentData
{
    public float majorAxis;
    public float minorAxisRatio;
    public float theta;
}
