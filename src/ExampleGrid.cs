/*
 * Builds an 11×11 axial range from -5 to 5, keeping each cell with a 66% chance, so the grid has
 * gaps and flood fills form separate regions.
 */
using UnityEngine;

public class ExampleGrid : HexGrid<ExampleCell>
{
    public Color hoverColor;
    public Color normalColor = Color.white;

    public override void CreateCells()
    {
        if (cellPrefab == null)
        {
            Debug.LogWarning("No cell prefab");
            return;
        }

        for (int y = -5; y <= 5; y++)
        {
            for (int x = -5; x <= 5; x++)
            {
                if (Random.Range(0f, 1f) < 0.66f)
                {
                    AddCellAt(x, y);
                }
            }
        }
    }
}
