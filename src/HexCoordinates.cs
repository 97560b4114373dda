using System;

/// <summary>
/// A cell of a hex grid (HexGrid, ShipGrid). Columns run along x and rows along y; odd columns sit
/// half a row higher (HexGrid.GetCellPosition), so axialX/axialY are really offset coordinates
/// (column, row) and the ship grid is a square of them. Neighbour steps and distances are worked in
/// cube coordinates, which always sum to zero:
/// cubicX = column, cubicZ = row - (column - (column &amp; 1)) / 2, cubicY = -cubicX - cubicZ.
/// With x to the right and y up, the six steps are: up (y-1, z+1), down (y+1, z-1),
/// up-right (x+1, y-1), down-right (x+1, z-1), up-left (x-1, z+1), down-left (x-1, y+1).
/// A value type with value equality, so freshly made coordinates find dictionary entries.
/// </summary>
[Serializable]
public struct HexCoordinates : IEquatable<HexCoordinates>
{
    public readonly int axialX;
    public readonly int axialY;

    public readonly int cubicX;
    public readonly int cubicY;
    public readonly int cubicZ;

    /// <summary>
    /// From offset coordinates: column x, row y.
    /// </summary>
    public HexCoordinates(int x, int y)
    {
        axialX = x;
        axialY = y;
        cubicX = x;
        cubicZ = y - (x - (x & 1)) / 2;
        cubicY = -cubicX - cubicZ;
    }

    /// <summary>
    /// From cube coordinates. They must sum to zero; y is taken as -x - z.
    /// </summary>
    public HexCoordinates(int x, int y, int z)
    {
        cubicX = x;
        cubicZ = z;
        cubicY = -x - z;
        axialX = x;
        axialY = z + (x - (x & 1)) / 2;
    }

    /// <summary>
    /// The centre cell, where a ship's bridge sits.
    /// </summary>
    public static HexCoordinates Origin
    {
        get { return new HexCoordinates(0, 0); }
    }

    /// <summary>
    /// Number of steps between two cells.
    /// </summary>
    public int Distance(HexCoordinates other)
    {
        return (Math.Abs(cubicX - other.cubicX) + Math.Abs(cubicY - other.cubicY) + Math.Abs(cubicZ - other.cubicZ)) / 2;
    }

    /// <summary>
    /// Adds in cube coordinates, so adding one of the six unit steps gives a neighbour.
    /// </summary>
    public static HexCoordinates operator +(HexCoordinates a, HexCoordinates b)
    {
        return new HexCoordinates(a.cubicX + b.cubicX, a.cubicY + b.cubicY, a.cubicZ + b.cubicZ);
    }

    public bool Equals(HexCoordinates other)
    {
        return axialX == other.axialX && axialY == other.axialY;
    }

    public override bool Equals(object obj)
    {
        return obj is HexCoordinates && Equals((HexCoordinates)obj);
    }

    public override int GetHashCode()
    {
        return (axialX * 397) ^ axialY;
    }

    public override string ToString()
    {
        return "(" + axialX + "," + axialY + ")";
    }
}
