/*
 * A hex cell that shows its axial and cubic coordinates. Hovering tints its existing neighbors,
 * pressing tints every cell connected to it, and exit or release restores the normal color. Color
 * reads and writes the material's _TintColor, so _renderer must be set in Start before Color is
 * used.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExampleCell : MonoBehaviour, IHexCell
{
    public UnityEngine.UI.Text coordinateText;

    private Renderer _renderer;
    private ExampleGrid _grid;

    public HexCoordinates Coordinates { get; set; }
    public Color Color {
        get => _renderer.material.GetColor("_TintColor");
        set => _renderer.material.SetColor("_TintColor", value);
    }

    public ExampleGrid ExampleGrid {
        get {
            if (_grid == null)
            {
                // Found lazily in a parent, because the cell is instantiated and then parented by
                // the grid.
                _grid = GetComponentInParent<ExampleGrid>();
            }
            return _grid;
        }
    }

    void Start()
    {
        _renderer = GetComponentInChildren<Renderer>();
        coordinateText.text = Coordinates.axialX + "," + Coordinates.axialY + "\n"
            + Coordinates.cubicX + "," + Coordinates.cubicY + "," + Coordinates.cubicZ;
    }

    void OnMouseEnter()
    {
        Debug.Log(Coordinates);
        var neighbors = ExampleGrid.GetNeighbors(Coordinates);
        foreach (var coord in neighbors)
        {
            // _grid is already set here, because the ExampleGrid property was read on the line
            // above.
            var cell = _grid.GetCell(coord);
            cell.Color = ExampleGrid.hoverColor;
        }
    }

    void OnMouseExit()
    {
        var neighbors = ExampleGrid.GetNeighbors(Coordinates);
        foreach (var coord in neighbors)
        {
            var cell = _grid.GetCell(coord);
            cell.Color = ExampleGrid.normalColor;
        }
    }

    void OnMouseDown()
    {
        var visited = new HashSet<HexCoordinates>();
        // With no test, the flood fill collects every cell connected to this one.
        ExampleGrid.FloodFill(Coordinates, visited);

        foreach (var coord in visited)
        {
            var cell = _grid.GetCell(coord);
            cell.Color = ExampleGrid.hoverColor;
        }
    }

    void OnMouseUp()
    {
        var visited = new HashSet<HexCoordinates>();
        ExampleGrid.FloodFill(Coordinates, visited);

        foreach (var coord in visited)
        {
            var cell = _grid.GetCell(coord);
            cell.Color = ExampleGrid.normalColor;
        }
    }
}
