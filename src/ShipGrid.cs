/*
 * Builds a 15 by 15 block of hex cells, 225 in all, for axial coordinates from -7 to 7. Each cell
 * is named after its coordinates, and coordinate labels show only when showCoordinates is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShipGrid : HexGrid<ShipGridCell>
{
	public bool showCoordinates;

	public override void CreateCells()
	{    
		for (int y = -7; y <= 7; y++)
		{
		    for (int x = -7; x <= 7; x++)
		    {
	           AddCellAt(x, y);
               
		    }
		}
		foreach(var cell in AllCells)
		{
			cell.gameObject.name = cell.Coordinates.ToString();
			cell.debugCanvas.gameObject.SetActive(showCoordinates);
			if(showCoordinates)
			{
				cell.debugText.text = cell.Coordinates.axialX + "," + cell.Coordinates.axialY;
			}
		}
	}

	public void ClearCells()
	{
	}

}
