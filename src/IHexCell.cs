/// <summary>
/// A cell of a HexGrid; the grid sets its coordinates when it creates it.
/// </summary>
public interface IHexCell
{
    HexCoordinates Coordinates { get; set; }
}
