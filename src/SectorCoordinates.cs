using System;

/// <summary>
/// A sector's place on the universe map, in whole sectors: x and y are SuperCoordinates' uX and uZ.
/// A value type, so a sector's coordinates are never null and copies don't share them.
/// </summary>
[Serializable]
public struct SectorCoordinates
{
    public int x;
    public int y;

    public SectorCoordinates(int x, int y)
    {
        this.x = x;
        this.y = y;
    }
}
