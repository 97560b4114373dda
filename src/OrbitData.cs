using System;

/// <summary>
/// Saved orbit of a body around another persistent (the sector's star), set by the sector
/// generator: the orbited object's id, the radius, and the angle in radians (the generator places
/// the body at (cos(-angle), sin(-angle)) * distance from the orbited one, i.e. clockwise).
/// </summary>
[Serializable]
public class OrbitData : PersistentData
{
    public string orbittedId;
    public float distance;
    public float angle;
}
